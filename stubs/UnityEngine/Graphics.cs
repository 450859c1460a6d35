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

    public Vector3[] vertices { get => (Vector3[])_vertices.Clone(); set => _vertices = (Vector3[])value.Clone(); }
    public int[] triangles { get => (int[])_triangles.Clone(); set => _triangles = (int[])value.Clone(); }
    public Vector3[] normals { get; private set; } = new Vector3[0];
    public Bounds bounds { get; set; }

    public void Clear()
    {
        _vertices = normals = new Vector3[0];
        _triangles = new int[0];
    }

    public void RecalculateBounds()
    {
        var b = new Bounds(_vertices.FirstOrDefault(), Vector3.zero);
        foreach (var v in _vertices) { b.Encapsulate(v); }
        bounds = b;
    }

    /// <summary>Each vertex: the normalized sum of its triangles' face normals.</summary>
    public void RecalculateNormals()
    {
        var n = new Vector3[_vertices.Length];
        for (int i = 0; i + 2 < _triangles.Length; i += 3)
        {
            Vector3 a = _vertices[_triangles[i]];
            Vector3 face = Vector3.Cross(_vertices[_triangles[i + 1]] - a, _vertices[_triangles[i + 2]] - a);
            for (int k = i; k < i + 3; ++k) { n[_triangles[k]] += face; }
        }
        normals = n.Select(v_ => v_.normalized).ToArray();
    }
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
    public Color GetColor(string name_) => _colors.TryGetValue(name_, out var c) ? c : Color.white;
    /// <summary>True when there is a shader to render with; nothing is rendered.</summary>
    public bool SetPass(int pass_) => shader;
}
