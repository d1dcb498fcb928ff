using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in keeps static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a fresh scene, its own PlayerPrefs file and captured output.</summary>
public abstract class GameTest : IDisposable
{
    private readonly TextWriter _console = Console.Out;
    private readonly string _prefs = Path.GetTempFileName();
    private readonly StringWriter _output = new StringWriter();
    protected Game Game;

    protected GameTest()
    {
        Engine.Reset();
        PlayerPrefs.path = _prefs;
        Console.SetOut(_output);
    }

    public void Dispose()
    {
        Console.SetOut(_console);
        File.Delete(_prefs);
    }

    /// <summary>Starts the game as the start does and pages through the intro.</summary>
    protected void Play()
    {
        Game = new Game();
        Do("e", "e", "e");
    }

    protected void Do(params string[] commands)
    {
        foreach (string command in commands) Game.Do(command);
    }

    /// <summary>What was printed since the last call.</summary>
    protected string Printed()
    {
        string printed = _output.ToString();
        _output.GetStringBuilder().Clear();
        return printed;
    }

    protected static int Count(string text, string part) => text.Split(part).Length - 1;

    /// <summary>The object at this hierarchy path below the scene root, active or not.</summary>
    protected static GameObject Find(string path) =>
        UnityEngine.Object.FindObjectsByType<Transform>(FindObjectsInactive.Include, FindObjectsSortMode.None)
            .Single(t => PathOf(t) == path).gameObject;

    protected static T Find<T>(string path) => Find(path).GetComponent<T>();

    private static string PathOf(Transform t) => t.parent == null ? "" : (PathOf(t.parent) + "/" + t.name).TrimStart('/');

    protected static void AssertNear(Vector3 expected, Vector3 actual)
    {
        Assert.Equal(expected.x, actual.x, 2);
        Assert.Equal(expected.y, actual.y, 2);
        Assert.Equal(expected.z, actual.z, 2);
    }

    protected static float Sin(float degrees) => MathF.Sin(degrees * Mathf.Deg2Rad);
}
