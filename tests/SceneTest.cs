/*
 * Each test instance redirects Console output into Out, so assertions read the logged lines. A
 * test builds a scene, then runs host commands one at a time, in order. Dispose resets the engine
 * and puts the original console back. The assembly attribute turns off parallel runs, since tests
 * share the console and the engine.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays a scene through the example's host, with the console captured.
public abstract class SceneTest : IDisposable
{
    /// <summary>
    /// Kept so Dispose can restore the console the test runner had.
    /// </summary>
    private readonly TextWriter m_console = Console.Out;
    protected readonly StringWriter Out = new StringWriter();

    protected SceneTest()
    {
        Console.SetOut(Out);
    }

    public void Dispose()
    {
        Engine.Reset();
        Console.SetOut(m_console);
    }

    protected void Play(string scene, params string[] commands)
    {
        Scenes.Build(scene);
        Do(commands);
    }

    protected void Do(params string[] commands)
    {
        foreach (var command in commands)
        {
            Host.Command(command);
        }
    }

    protected static GameObject Find(string name)
    {
        return Host.Find(name);
    }
}
