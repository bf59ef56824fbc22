/*
 * Plays through the booted game with simulated stick spins: the tutorial, the 3-2-1-Go countdown,
 * the running timer and life drain, and game over with its ad and leaderboard report. It then
 * checks the results screen's retry, share and home buttons and the title's achievements and
 * leaderboard buttons. The helpers look up sprites and texts by child path under the game scene
 * clone. _PlayToGameOver releases input and waits until the results root appears.
 */
using UnityEngine;
using Xunit;

public class GameTests
{
    private static GameObject _Results(Harness harness)
    {
        return harness.Find("Results Root");
    }

    private static string _Sprite(Harness harness, string path)
    {
        // A missing path makes FindChild return null, and the test then fails with an exception
        // instead of an assert.
        return harness.Find("GameScene(Clone)").transform.FindChild(path).GetComponent<SpriteRenderer>().sprite.name;
    }

    private static string _Text(Harness harness, string path)
    {
        return harness.Find("GameScene(Clone)").transform.FindChild(path).GetComponent<TextMesh>().text;
    }

    /// <summary>Spins both sticks on the title until the game scene opens and its curtains part.</summary>
    private static void _StartGame(Harness harness, bool leftClockwise, bool rightClockwise)
    {
        harness.Spin(leftClockwise, rightClockwise, 20);
        Assert.IsType<GameScene>(SceneManager.Instance.CurrentScene);
    }

    /// <summary>With no input, the drain empties the bar within 10 s of running.</summary>
    private static void _PlayToGameOver(Harness harness)
    {
        harness.Release();
        // The wait polls every 60 frames, at most 60 times, so the test gives up after 3600
        // frames.
        for (int i = 0; i < 60 && _Results(harness) == null; ++i)
        {
            harness.Player.Frames(60);
        }
        Assert.NotNull(_Results(harness));
    }

    [Fact]
    public void SticksStartTheTutorialThenCountdownPlayAndGameOver()
    {
        using (Harness harness = new Harness())
        {
            // A fixed seed makes the indicator directions repeatable: with seed 7, the first left
            // indicator is clockwise and the right one counter-clockwise.
            UnityEngine.Random.seed = 7;
            harness.ToTitle();
            _StartGame(harness, true, false);
            Assert.Null(harness.Find("TitleScene(Clone)"));
            Assert.Equal("game_indicator_cw", _Sprite(harness, "Root/Left Indicator/game_indicator"));
            Assert.Equal("game_indicator_ccw", _Sprite(harness, "Root/Right Indicator/game_indicator"));

            // Spinning the left stick clockwise during the tutorial shows Great. When the tutorial
            // closes, it is switched off for later games.
            harness.Spin(true, false, 12);
            Assert.NotNull(harness.Find("Great"));
            harness.Release();
            while (harness.Find("Tutorial(Clone)") != null)
            {
                harness.Player.Frames(1);
            }
            Assert.False(DataManager.Instance.IsTutorialEnabled);

            System.Collections.Generic.List<string> countdown = new System.Collections.Generic.List<string>();
            int frames = 0;
            while (harness.Find("Countdown Root") != null)
            {
                // Go takes precedence over the number sprite, and only changes of the shown step
                // are recorded, so the list reads 3, 2, 1, Go.
                string shown = harness.Find("Go") != null ? "Go" : _Sprite(harness, "Countdown Root/Number");
                if (countdown.Count == 0 || countdown[countdown.Count - 1] != shown)
                {
                    countdown.Add(shown);
                }
                harness.Player.Frames(1);
                ++frames;
            }
            Assert.Equal(new[] { "3", "2", "1", "Go" }, countdown);
            Assert.InRange(frames, 199, 201);
            Assert.Contains("[audio] Play se020(Clone)", harness.Text);
            harness.Player.Frames(70);
            Assert.Equal("00:01.", _Text(harness, "Root/GameTimeText(Clone)/Minutes Text"));

            // The wait lasts up to 600 frames for wrong input to turn the bar red, then one more
            // frame for the scale to drop below 1.
            for (int i = 0; i < 600 && _Sprite(harness, "Root/GameHPbar(Clone)/Root/Life") != "HP_Bar_Red"; ++i)
            {
                harness.Player.Frames(1);
            }
            harness.Player.Frames(1);
            Assert.True(harness.Find("Life").transform.localScale.x < 1);
            Assert.Contains("[audio] Play ch001(Clone)", harness.Text);

            _PlayToGameOver(harness);
            Assert.Contains("[ads] Show", harness.Text);
            Assert.Contains("[play games] Score ", harness.Text);
            Assert.True(DataManager.Instance.HighScore > 5);
        }
    }

    [Fact]
    public void ResultsRetryShareAndHomeToTheNextGame()
    {
        using (Harness harness = new Harness())
        {
            // Three frames pass before the tutorial is switched off, so this run goes straight
            // into the countdown.
            harness.Player.Frames(3);
            DataManager.Instance.IsTutorialEnabled = false;
            harness.ToTitle();
            _StartGame(harness, false, true);
            _PlayToGameOver(harness);
            string time = _Text(harness, "Results Root/Text");
            Assert.Matches(@"^00:\d\d\.\d\d$", time);

            // Retry removes the results, restarts the countdown at 3 and resets the timer text.
            harness.Tap("results_button_retry");
            harness.Player.Frames(10);
            Assert.Null(_Results(harness));
            Assert.Equal("3", _Sprite(harness, "Countdown Root/Number"));
            Assert.Equal("00:00.", _Text(harness, "Root/GameTimeText(Clone)/Minutes Text"));
            harness.Player.Frames(200);
            _PlayToGameOver(harness);

            // Share first requests permissions, then posts a link named with the results time. A
            // run this short gets the lowest caption, Hamsterrible!.
            harness.Tap("results_button_facebook");
            harness.Player.Frames(10);
            Assert.Contains("[facebook] API GET /me/permissions", harness.Text);
            Assert.Contains("  linkName: I survived for " + _Text(harness, "Results Root/Text"), harness.Text);
            Assert.Contains("  linkCaption: Hamsterrible!", harness.Text);

            harness.Player.Frames(60);
            harness.Tap("results_button_home");
            harness.Player.Frames(90);
            Assert.IsType<TitleScene>(SceneManager.Instance.CurrentScene);
            Assert.Null(harness.Find("GameScene(Clone)"));
            // Home returns to the title, removes the game scene and puts the logo back at (0,
            // 400).
            Assert.Equal(new Vector3(0, 400, 0), harness.Find("Logo Root").transform.position);

            // With the tutorial done, the next start goes straight to the countdown.
            _StartGame(harness, true, true);
            harness.Release();
            harness.Player.Frames(20);
            Assert.NotNull(harness.Find("Countdown Root"));
            Assert.Null(harness.Find("Tutorial(Clone)"));
            harness.Player.Frames(200);
            _PlayToGameOver(harness);
            // Escape on the results screen also returns to the title.
            harness.Player.Key("Escape");
            harness.Player.Frames(90);
            Assert.IsType<TitleScene>(SceneManager.Instance.CurrentScene);
        }
    }

    [Fact]
    public void TitleButtonsShowTheAchievementsAndLeaderboards()
    {
        using (Harness harness = new Harness())
        {
            harness.ToTitle();
            harness.Tap("title_achievements");
            harness.Player.Frames(10);
            Assert.Contains("[play games] Show achievements screen", harness.Text);

            harness.Player.Frames(60);
            harness.Tap("title_leaderboards");
            harness.Player.Frames(10);
            Assert.Contains("[play games] Show leaderboards screen", harness.Text);
        }
    }
}
