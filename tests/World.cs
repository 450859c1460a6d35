using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The stand-in world is global: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: starts from an empty world and fails the test when a message threw.
/// </summary>
public abstract class World : IDisposable
{
    protected readonly List<string> logs = new List<string>();
    private readonly List<string> _exceptions = new List<string>();

    protected World()
    {
        Engine.Reset();
        UnityEngine.Random.InitState(0);
        Application.logMessageReceived += _OnLog;
    }

    public void Dispose()
    {
        Application.logMessageReceived -= _OnLog;
        Assert.Empty(_exceptions);
    }

    /// <summary>Runs frames of 1/60 s.</summary>
    protected static void Run(int frames_, float delta_time_ = 1.0f / 60.0f)
    {
        for (int i = 0; i < frames_; ++i)
            Engine.Frame(delta_time_);
    }

    private void _OnLog(string message_, string stack_, LogType type_)
    {
        logs.Add(message_);
        if (type_ == LogType.Exception)
            _exceptions.Add(message_ + "\n" + stack_);
    }
}
