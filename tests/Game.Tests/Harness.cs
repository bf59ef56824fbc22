using System;
using System.IO;
using System.Reflection;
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
        _NewPlayer();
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
        _NewPlayer();
        Player.Boot();
    }

    /// <summary>A new player, with the game's static play count back at its start, as in a new process.</summary>
    private void _NewPlayer()
    {
        typeof(GameManager).GetField("m_playCounter", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
        Player = new Player(DataPath);
    }

    public void ToTitle()
    {
        Player.Frames(FRAMES_TO_TITLE);
    }

    public void OpenSettings()
    {
        ToTitle();
        Tap("title_settings");
        Player.Frames(150);
        Assert.IsType<SettingsScene>(SceneManager.Instance.CurrentScene);
    }

    public void AssertAt(float screenX, float screenY, string name)
    {
        Vector3 expected = new Vector3(screenX * Screen.width - Screen.width / 2, screenY * Screen.height - Screen.height / 2, 0);
        Assert.True(Vector3.Distance(expected, Find(name).transform.position) < 0.01f, name + " at " + Find(name).transform.position);
    }

    public GameObject Find(string name)
    {
        return GameObject.Find(name);
    }

    public void Tap(string name)
    {
        Assert.True(Player.Tap(name), "no active " + name);
    }

    /// <summary>
    /// Fingers 0 and 1 go round the two sticks, a quarter turn every 5 frames, clockwise or not.
    /// </summary>
    public void Spin(bool leftClockwise, bool rightClockwise, int quarterTurns, Action eachFrame = null)
    {
        AnalogSticksManager.AnalogStickSettings sticks = AnalogSticksManager.Instance.GetSettings();
        for (int i = 0; i < quarterTurns; ++i)
        {
            Vector2 left = sticks.leftOldPosition + _Quadrant(leftClockwise, i);
            Vector2 right = sticks.rightOldPosition + _Quadrant(rightClockwise, i);
            if (i == 0)
            {
                Player.Down(0, left.x, left.y);
                Player.Down(1, right.x, right.y);
            }
            Player.Move(0, left.x, left.y);
            Player.Move(1, right.x, right.y);
            for (int frame = 0; frame < 5; ++frame)
            {
                Player.Frames(1);
                if (eachFrame != null)
                {
                    eachFrame();
                }
            }
        }
    }

    public void Release()
    {
        Player.Up(0);
        Player.Up(1);
        Player.Frames(2);
    }

    private static Vector2 _Quadrant(bool clockwise, int step)
    {
        Vector2[] order = { new Vector2(30, 30), new Vector2(30, -30), new Vector2(-30, -30), new Vector2(-30, 30) };
        return clockwise ? order[step % 4] : order[(4 - step % 4) % 4];
    }

    public void Dispose()
    {
        World.Out = Console.Out;
        Assert.Empty(World.Errors);
        Directory.Delete(DataPath, true);
    }
}
