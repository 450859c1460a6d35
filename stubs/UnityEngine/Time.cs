// Stand-in for UnityEngine's Time and Application (Unity is not to be had here); Engine.Frame advances the time.
using System;
using System.IO;

namespace UnityEngine;

public static class Time
{
    /// <summary>The frame's scaled step; inside FixedUpdate the fixed step.</summary>
    public static float deltaTime { get; internal set; }
    public static float smoothDeltaTime { get; internal set; }
    /// <summary>Scaled seconds at the start of this frame.</summary>
    public static float time { get; internal set; }
    public static float timeScale { get; set; } = 1f;
    public static float fixedDeltaTime { get; set; } = 0.02f;
    public static int frameCount { get; internal set; }
}

public static class Application
{
    /// <summary>True while the host plays (Engine.Reset sets it); settable for edit-mode code.</summary>
    public static bool isPlaying { get; set; } = true;
    public static int targetFrameRate { get; set; } = -1;
    public static string dataPath { get; } = Path.Combine(Path.GetTempPath(), "Assets");

    /// <summary>Raised by Debug's logs: message, stack trace, type.</summary>
    public static event Action<string, string, LogType> logMessageReceived;

    internal static void _Log(string message_, string stack_trace_, LogType type_) => logMessageReceived?.Invoke(message_, stack_trace_, type_);
}
