using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The scripts keep static singletons, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test from an empty save, with the lines of the stand-ins caught in log.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter log = new StringWriter();
    private readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        File.Delete("PlayerPrefs.txt");
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Console.SetOut(console);
    }

    /// <summary>Starts at the Main scene as the example does and runs its commands; gives the screen.</summary>
    protected static string Play(params string[] commands)
    {
        Host.Start();
        return More(commands);
    }

    protected static string More(params string[] commands)
    {
        foreach (string command in commands)
            Host.Run(command);
        return Host.Screen();
    }

    protected static GameObject[] Live(string name)
    {
        return Engine.Objects.Where(o => o.name == name).ToArray();
    }

    protected static float X(string name)
    {
        return Live(name)[0].transform.position.x;
    }
}
