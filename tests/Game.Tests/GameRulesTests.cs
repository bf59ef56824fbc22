/*
 * Checks the game rules piece by piece: rotation detection on a stick from quadrant steps, the
 * radius clamp, pausing, indicator timing, life drain, hamster animations, wheel turns, game-over
 * scoring, time formatting with carries, achievements and share captions. Most tests reach a
 * running game through _RunningGame. They then set the game manager's private times and indicator
 * directions through reflection and call its private steps directly, so that results can be
 * checked against exact numbers. Reported side effects such as ads, leaderboard scores and
 * achievements are read from the harness's text log after a mark taken before the call.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class GameRulesTests
{
    /// <summary>
    /// Writes the field first when value is non-null, then returns its current value. A null can
    /// therefore never be written this way.
    /// </summary>
    private static object _Field(object target, string name, object value = null)
    {
        FieldInfo field = target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
        if (value != null)
        {
            field.SetValue(target, value);
        }
        return field.GetValue(target);
    }

    private static void _Call(object target, string name, params object[] args)
    {
        // Finds the private method by name only; if it had overloads, GetMethod would throw an
        // ambiguous match exception.
        target.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
    }

    /// <summary>Boots to the title with the tutorial done and starts a game; returns once it runs.</summary>
    private static GameManager _RunningGame(Harness harness)
    {
        // Three frames pass before the tutorial flag is cleared, so the spin goes straight into
        // the countdown. The 200 frames then cover the countdown, after which its root must be
        // gone.
        harness.Player.Frames(3);
        DataManager.Instance.IsTutorialEnabled = false;
        harness.ToTitle();
        harness.Spin(true, false, 20);
        harness.Player.Frames(200);
        Assert.Null(harness.Find("Countdown Root"));
        return GameManager.Instance;
    }

    private static Analogstick.RotationDirection _Feed(Analogstick stick, params Vector2[] points)
    {
        foreach (Vector2 point in points)
        {
            // Each point is one single-touch sample. The rotation detected after the last sample
            // is returned.
            stick.GetStickPosition(new List<Vector2> { point });
        }
        return stick.DetectedRotation;
    }

    [Fact]
    public void StickTurnsAreDetectedFromQuadrantStepsAndClampedToTheRadius()
    {
        // One point per quadrant around the centre (100, 100), in counter-clockwise order q1, q2,
        // q3, q4 with y up.
        Vector2 q1 = new Vector2(120, 120), q2 = new Vector2(80, 120), q3 = new Vector2(80, 80), q4 = new Vector2(120, 80);
        Analogstick stick = new Analogstick(new Vector2(100, 100), 50);

        // The first sample gives NONE, and q1 to q2 reads as counter-clockwise. The count only
        // rises to 1 when the stick comes back to q2 after q3, q4 and q1. Stepping back from q2 to
        // q1 yields NONE rather than an instant reverse.
        Assert.Equal(Analogstick.RotationDirection.NONE, _Feed(stick, q1));
        Assert.Equal(Analogstick.RotationDirection.COUNTER_CLOCKWISE, _Feed(stick, q2));
        _Feed(stick, q3, q4, q1);
        Assert.Equal(0, stick.CounterClockwiseRotationsSinceStart);
        _Feed(stick, q2);
        Assert.Equal(1, stick.CounterClockwiseRotationsSinceStart);
        Assert.Equal(Analogstick.RotationDirection.NONE, _Feed(stick, q1));

        // q1 to q4 reads as clockwise and still holds after three samples in q3. After 13 more
        // samples without a quadrant change, the detection falls back to NONE.
        Assert.Equal(Analogstick.RotationDirection.CLOCKWISE, _Feed(stick, q4));
        Assert.Equal(Analogstick.RotationDirection.CLOCKWISE, _Feed(stick, q3, q3, q3));
        for (int i = 0; i < 13; ++i)
        {
            _Feed(stick, q3);
        }
        Assert.Equal(Analogstick.RotationDirection.NONE, stick.DetectedRotation);

        // The result (150, 100) lies exactly on the radius of 50, where the touch at (200, 100)
        // clamps to; the touch at (130, 100) lies inside it.
        Assert.Equal(new Vector2(150, 100), stick.GetStickPosition(new List<Vector2> { new Vector2(130, 100), new Vector2(200, 100) }));
    }

    [Fact]
    public void PauseFreezesTheRunAndTheSticksAndUnpauseResumesThem()
    {
        using (Harness harness = new Harness())
        {
            GameManager game = _RunningGame(harness);
            Assert.True(SceneManager.Instance.CurrentScene.IsInitialized);
            // Input is released before pausing, so no held touch carries into the paused frames.
            harness.Release();
            game.PauseManager();
            AnalogSticksManager.Instance.PauseManager();
            harness.Player.Frames(2);
            object frozen = _Field(game, "m_timePassed");
            harness.Spin(true, false, 8);
            // While paused, spinning neither advances m_timePassed nor produces a detected
            // rotation; after unpausing, the same spin does both.
            Assert.Equal(frozen, _Field(game, "m_timePassed"));
            Assert.Equal(Analogstick.RotationDirection.NONE, AnalogSticksManager.Instance.LeftDetectedRotation);

            harness.Release();
            game.UnpauseManager();
            AnalogSticksManager.Instance.UnpauseManager();
            harness.Spin(true, false, 8);
            Assert.NotEqual(frozen, _Field(game, "m_timePassed"));
            Assert.Equal(Analogstick.RotationDirection.CLOCKWISE, AnalogSticksManager.Instance.LeftDetectedRotation);
        }
    }

    [Fact]
    public void IndicatorsChangeEveryTwoSecondsAndWrongInputDrainsAfterTheGrace()
    {
        using (Harness harness = new Harness())
        {
            GameManager game = _RunningGame(harness);
            harness.Release();
            // Worked: at 1.9 s the next change is due at 2. At exactly 2 s it moves to 4 and the
            // time since the change resets to 0.
            _Field(game, "m_timePassed", 1.9f);
            _Call(game, "_RandomizeIndicators");
            Assert.Equal(2, _Field(game, "m_nextChangeTime"));
            _Field(game, "m_timePassed", 2f);
            _Call(game, "_RandomizeIndicators");
            Assert.Equal(4, _Field(game, "m_nextChangeTime"));
            Assert.Equal(0f, _Field(game, "m_timeAfterChange"));

            Transform life = harness.Find("Life").transform;
            life.localScale = Vector3.one;
            _Field(game, "m_leftIndicatorDirection", Analogstick.RotationDirection.CLOCKWISE);
            // With the left indicator asking for clockwise and no input, the first 0.5 s is grace
            // and life stays at 1. The next 0.5 s drops it to 0.9 and shows the red bar sprite.
            _Call(game, "_CheckCorrectInput", 0.5f);
            Assert.Equal(1f, life.localScale.x);
            _Call(game, "_CheckCorrectInput", 0.5f);
            Assert.Equal(0.9f, life.localScale.x, 4);
            Assert.Equal("HP_Bar_Red", life.GetComponent<SpriteRenderer>().sprite.name);

            _Field(game, "m_leftIndicatorDirection", Analogstick.RotationDirection.NONE);
            _Field(game, "m_rightIndicatorDirection", Analogstick.RotationDirection.NONE);
            // With both indicators NONE, no input counts as wrong, so life stays at 0.9 and the
            // normal bar sprite returns.
            _Call(game, "_CheckCorrectInput", 0.5f);
            Assert.Equal(0.9f, life.localScale.x, 4);
            Assert.Equal("game_hp_fg", life.GetComponent<SpriteRenderer>().sprite.name);
        }
    }

    [Fact]
    public void HamstersFlipFromIdleRunWithTheirStickAndTheWheelsTurn()
    {
        using (Harness harness = new Harness())
        {
            _RunningGame(harness);
            // left reads the RightHamster object's clips, which end in _Right, and right reads the
            // LeftHamster object's clips.
            Animation left = harness.Find("RightHamster").GetComponentsInChildren<Animation>()[0];
            Animation right = harness.Find("LeftHamster").GetComponentsInChildren<Animation>()[0];
            harness.Release();
            harness.Player.Frames(2);
            Assert.Equal("Hamster_Idle_Right", left.LastPlayed);
            Assert.Equal("Hamster_Idle_Left", right.LastPlayed);

            List<string> leftClips = new List<string>();
            List<string> rightClips = new List<string>();
            // Spin turns the left stick clockwise and the right counter-clockwise. The _Right
            // hamster must play its flip before its run, while the _Left one runs without
            // flipping. The two wheels end on opposite sides of zero rotation.
            harness.Spin(true, false, 8, () => { leftClips.Add(left.LastPlayed); rightClips.Add(right.LastPlayed); });
            Assert.True(leftClips.IndexOf("Hamster_Flip_Right") >= 0 && leftClips.IndexOf("Hamster_Flip_Right") < leftClips.IndexOf("Hamster_Run_Right"));
            Assert.Contains("Hamster_Run_Left", rightClips);
            Assert.DoesNotContain("Hamster_Flip_Left", rightClips);
            Assert.InRange(harness.Find("Wheels").transform.FindChild("Root/Left Wheel/Root").localEulerAngles.z, 180f, 359f);
            Assert.InRange(harness.Find("Wheels").transform.FindChild("Root/Right Wheel/Root").localEulerAngles.z, 1f, 180f);

            harness.Release();
            // After release, 20 frames are enough for the _Right hamster to be idle again.
            harness.Player.Frames(20);
            Assert.Equal("Hamster_Idle_Right", left.LastPlayed);
        }
    }

    [Fact]
    public void GameOverSavesANewBestOrShowsTheGapAndShowsAnAdEveryThreeGames()
    {
        using (Harness harness = new Harness())
        {
            GameManager game = _RunningGame(harness);
            DataManager.Instance.HighScore = 65.4f;
            _Field(game, "m_timePassed", 60f);
            _Call(game, "_OnGameOver");
            Transform results = harness.Find("Results Root").transform;
            // Worked: 65.4 - 60 is shown as 00:05.41, and in the later test 11.75 - 7.7500005 is
            // shown as 00:04.01. The shown gap is one hundredth above the difference.
            Assert.Equal("(only 00:05.41 to beat the high score!)", results.FindChild("Text/Text").GetComponent<TextMesh>().text);
            Assert.False(results.FindChild("High Score Root").gameObject.activeSelf);
            Assert.Equal(65.4f, DataManager.Instance.HighScore);

            // A time of 70 beats 65.4, so the gap text is empty, the high score banner shows, and
            // the new best survives a relaunch.
            _Field(game, "m_timePassed", 70f);
            _Call(game, "_OnGameOver");
            Assert.Equal("", results.FindChild("Text/Text").GetComponent<TextMesh>().text);
            Assert.True(results.FindChild("High Score Root").gameObject.activeSelf);
            harness.Relaunch();
            harness.Player.Frames(3);
            Assert.Equal(70f, DataManager.Instance.HighScore);

            game = _RunningGame(harness);
            int mark = harness.Text.Length;
            for (int i = 0; i < 7; ++i)
            {
                _Call(game, "_OnGameOver");
            }
            // Splitting on the ad line and subtracting one counts its occurrences: seven game
            // overs in a row must show exactly three ads.
            Assert.Equal(3, harness.Text.Substring(mark).Split("[ads] Show").Length - 1);
        }
    }

    [Fact]
    public void HundredthsThatRoundToAHundredCarryIntoTheSeconds()
    {
        using (Harness harness = new Harness())
        {
            harness.Player.Frames(3);
            DataManager.Instance.HighScore = 7.996f;
            harness.ToTitle();
            // Worked: 7.996 has 99.6 hundredths, which rounds to 100 and carries into the seconds,
            // giving 08.00 instead of 07.100.
            Assert.Equal("00:08.00", harness.Find("Text").GetComponent<TextMesh>().text);

            GameManager game = _RunningGame(harness);
            _Field(game, "m_timePassed", 6.996f);
            // A zero delta leaves the time at 6.996, which must format as 00:07. with 00
            // hundredths.
            _Call(game, "_UpdateTime", 0f);
            Assert.Equal("00:07.", ((TextMesh)_Field(game, "m_timeMinutesText")).text);
            Assert.Equal("00", ((TextMesh)_Field(game, "m_timeText")).text);

            DataManager.Instance.HighScore = 11.75f;
            _Field(game, "m_timePassed", 7.7500005f);
            _Call(game, "_OnGameOver");
            Assert.Equal("(only 00:04.01 to beat the high score!)", harness.Find("Results Root").transform.FindChild("Text/Text").GetComponent<TextMesh>().text);
        }
    }

    [Fact]
    public void ScoresEarnTheirTierAndExactTimeAchievements()
    {
        using (Harness harness = new Harness())
        {
            GameManager game = _RunningGame(harness);
            Dictionary<float, string[]> earned = new Dictionary<float, string[]>
            {
                { 7.77f, new[] { "SLOT" } },
                { 9.99f, new[] { "TCS" } },
                { 12.34f, new[] { "YAY", "ICANCOUNT" } },
                { 55.55f, new[] { "HURRAY", "IDIDIT" } },
                { 100f, new[] { "HUZZAH" } },
                { 200f, new[] { "AWESOME" } },
                { 240.01f, new[] { "EXCELLENT" } },
            };
            foreach (KeyValuePair<float, string[]> run in earned)
            {
                int mark = harness.Text.Length;
                _Field(game, "m_timePassed", run.Key);
                _Call(game, "_OnGameOver");
                string reported = harness.Text.Substring(mark);
                // The leaderboard score is the hundredths times ten: for example, 12.34 gives 1234
                // * 10 = 12340.
                Assert.Contains("[play games] Score " + Mathf.RoundToInt(run.Key * 100) * 10 + " to LEADERBOARD_SURVIVAL_ID", reported);
                // Each run must unlock exactly its listed achievements. 12.34 and 55.55 earn both
                // a tier achievement and an exact-time one.
                Assert.Equal(run.Value.Length, reported.Split("Unlock achievement").Length - 1);
                foreach (string achievement in run.Value)
                {
                    Assert.Contains("Unlock achievement ACHIEVEMENT_" + achievement + "_ID", reported);
                }
            }
        }
    }

    [Fact]
    public void ShareCaptionsFollowTheTime()
    {
        // Captions change at the tested boundaries 30, 60 and 300 seconds. 29.99 still gets the
        // lowest caption.
        Assert.Equal("Hamsterrible!", new FBParam("00:29.99", 29.99f).LinkCaption);
        Assert.Equal("My score is hamazing!", new FBParam("00:30.00", 30f).LinkCaption);
        Assert.Equal("I am hamsterrific!", new FBParam("01:00.00", 60f).LinkCaption);
        Assert.Equal("Get hamstered!", new FBParam("05:00.00", 300f).LinkCaption);
        Assert.StartsWith("I survived for 05:00.00 in ", new FBParam("05:00.00", 300f).LinkName);
    }
}
