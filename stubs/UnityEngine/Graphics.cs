// Stand-in for UnityEngine's Graphics, Mesh, Shader and Material (Unity is not to be had here): no GPU; DrawMeshNow records triangles.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine;

public static class Graphics
{
    /// <summary>World-space triangle corners, 3 per triangle, from DrawMeshNow (Engine.Reset clears them).</summary>
    public static readonly List<Vector3> drawnTriangles = new List<Vector3>();

    public static void DrawMeshNow(Mesh mesh_, Vector3 position_, Quaternion rotation_)
    {
        drawnTriangles.AddRange(mesh_._triangles.Select(i_ => position_ + rotation_ * mesh_._vertices[i_]));
    }
}

public sealed class Mesh : Object
{
    internal Vector3[] _vertices = new Vector3[0];
    internal int[] _triangles = new int[0];

    public Vector3[] vertices { set => _vertices = (Vector3[])value.Clone(); }
    public int[] triangles { set => _triangles = (int[])value.Clone(); }

    public void Clear()
    {
        _vertices = new Vector3[0];
        _triangles = new int[0];
    }

    /// <summary>Nothing reads a mesh's bounds or normals: they are not kept.</summary>
    public void RecalculateBounds() { }
    public void RecalculateNormals() { }
}

public sealed class Shader : Object
{
    /// <summary>A shader shipped with the game: a *.shader file under the app's folder whose first line is Shader "name_".</summary>
    public static Shader Find(string name_)
    {
        foreach (var file in Directory.EnumerateFiles(AppContext.BaseDirectory, "*.shader", SearchOption.AllDirectories))
        {
            string[] first = File.ReadLines(file).FirstOrDefault()?.Split('"') ?? new string[0];
            if (first.Length > 1 && first[0].Trim() == "Shader" && first[1] == name_) { return new Shader { name = name_ }; }
        }
        return null;
    }
}

public class Material : Object
{
    private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();

    public Material(Shader shader_) { shader = shader_; }

    public Shader shader { get; set; }
    public void SetColor(string name_, Color color_) => _colors[name_] = color_;
    /// <summary>True when there is a shader to render with; nothing is rendered.</summary>
    public bool SetPass(int pass_) => shader;
}
