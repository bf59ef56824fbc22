using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's world is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game through the player's class, as Program.cs does, with the save data in a fresh
/// folder and everything printed kept in Output.
/// </summary>
public sealed class Harness : IDisposable
{
    /// <summary>Frames from boot until the title's logo is in place.</summary>
    public const int FRAMES_TO_TITLE = 210;

    public readonly string DataPath;
    public readonly StringWriter Output = new StringWriter();
    public Player Player;

    public Harness(bool boot = true)
    {
        DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataPath);
        World.Out = Output;
        Player = new Player(DataPath);
        if (boot)
        {
            Player.Boot();
        }
    }

    public string Text
    {
        get { return Output.ToString(); }
    }

    /// <summary>Boots a new player on the same save data, as a second launch of the game.</summary>
    public void Relaunch()
    {
        Player.Quit();
        Player = new Player(DataPath);
        Player.Boot();
    }

    public void ToTitle()
    {
        Player.Frames(FRAMES_TO_TITLE);
    }

    public GameObject Find(string name)
    {
        return GameObject.Find(name);
    }

    public void Dispose()
    {
        World.Out = Console.Out;
        Assert.Empty(World.Errors);
        Directory.Delete(DataPath, true);
    }
}
