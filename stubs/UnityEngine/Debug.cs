// Stand-in for UnityEngine's Debug, LogType and Gizmos (Unity is not to be had here): logs go to the console, drawings to records.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public enum LogType { Error, Assert, Warning, Log, Exception }

/// <summary>A segment drawn by Debug.DrawLine or Gizmos.DrawLine.</summary>
public struct DrawnLine
{
    public Vector3 start, end;
    public Color color;
}

/// <summary>A sphere drawn by Gizmos.DrawWireSphere.</summary>
public struct DrawnSphere
{
    public Vector3 center;
    public float radius;
    public Color color;
}

public static class Debug
{
    /// <summary>This frame's lines (Engine.Frame clears them when it starts).</summary>
    public static readonly List<DrawnLine> drawnLines = new List<DrawnLine>();

    public static void Log(object message_, Object context_ = null) => _Write(message_, LogType.Log);
    public static void LogError(object message_, Object context_ = null) => _Write(message_, LogType.Error);

    public static void LogException(Exception exception_)
    {
        Console.Out.WriteLine(exception_);
        Application._Log(exception_.GetType().Name + ": " + exception_.Message, exception_.StackTrace ?? "", LogType.Exception);
    }

    private static void _Write(object message_, LogType type_)
    {
        string text = message_?.ToString() ?? "Null";
        Console.Out.WriteLine(text);
        Application._Log(text, "", type_);
    }

    /// <summary>Pauses nothing: there is no editor.</summary>
    public static void Break() { }

    public static void DrawLine(Vector3 start_, Vector3 end_, Color color_, float duration_ = 0f, bool depthTest_ = true)
    {
        drawnLines.Add(new DrawnLine { start = start_, end = end_, color = color_ });
    }
}

public static class Gizmos
{
    public static Color color { get; set; } = Color.white;
    /// <summary>What Engine.DrawGizmos (and later calls) drew.</summary>
    public static readonly List<DrawnLine> drawnLines = new List<DrawnLine>();
    public static readonly List<DrawnSphere> drawnSpheres = new List<DrawnSphere>();

    public static void DrawLine(Vector3 from_, Vector3 to_) => drawnLines.Add(new DrawnLine { start = from_, end = to_, color = color });
    public static void DrawWireSphere(Vector3 center_, float radius_) => drawnSpheres.Add(new DrawnSphere { center = center_, radius = radius_, color = color });
}
