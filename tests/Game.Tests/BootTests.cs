/*
 * Boots the game through the test Harness, steps player frames and checks the start-up flow: the
 * splash scene and managers after three frames, the title scene with its logo, score text and
 * music, Escape quitting, the splash animation's frame cycle and length, and the high-score
 * format.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void BootShowsTheSplashThenTheTitleAndEscapeQuits()
    {
        using (Harness harness = new Harness())
        {
            harness.Player.Frames(3);
            Assert.NotNull(harness.Find("Black Screen(Clone)"));
            Assert.NotNull(DataManager.Instance);
            Assert.NotNull(HamsterManager.Instance);
            Assert.NotNull(SoundManager.Instance);
            Assert.NotNull(AnalogSticksManager.Instance);
            Assert.NotNull(CurtainManager.Instance);
            Assert.NotNull(harness.Find("Wheels").transform.FindChild("Root/Left Wheel/Root"));
            Assert.IsType<SplashScene>(SceneManager.Instance.CurrentScene);

            harness.ToTitle();

            Assert.IsType<TitleScene>(SceneManager.Instance.CurrentScene);
            Assert.Null(harness.Find("Black Screen(Clone)"));
            Transform logo = harness.Find("TitleScene(Clone)").transform.FindChild("Root/Logo Root");
            Assert.Equal(new Vector3(0, 400, 0), logo.position);
            Assert.Equal("00:00.00", logo.FindChild("title_logo/title_score/Text").GetComponent<TextMesh>().text);
            // Matches the stub AudioSource's printed line, so it depends on that line's format and
            // on Mathf.Format writing 0.5.
            Assert.Contains("[audio] Play bg001(Clone) volume 0.5", harness.Text);
            Assert.Equal(new Vector3(-320, 0, 0), CurtainManager.Instance.LeftCurtain.transform.position);

            harness.Player.Key("Escape");
            harness.Player.Frames(1);
            // Escape is pressed and one frame stepped so the title's scripts can see the key
            // before HasQuit is read.
            Assert.True(harness.Player.HasQuit);
        }
    }

    [Fact]
    public void SplashCyclesItsFourFramesForTwoSeconds()
    {
        using (Harness harness = new Harness())
        {
            List<string> frames = new List<string>();
            int splashFrames = 0;
            // Capped at 200 frames; SceneManager.Instance is checked for null because it may not
            // exist before the first frames run.
            for (int i = 0; i < 200 && !(SceneManager.Instance != null && SceneManager.Instance.CurrentScene is TitleScene); ++i)
            {
                harness.Player.Frames(1);
                GameObject splash = harness.Find("SplashScreenLandscape(Clone)");
                if (splash != null)
                {
                    ++splashFrames;
                    string sprite = splash.transform.FindChild("Root/Cubey").GetComponent<SpriteRenderer>().sprite.name;
                    if (frames.Count == 0 || frames[frames.Count - 1] != sprite)
                    {
                        frames.Add(sprite);
                    }
                }
            }

            // At the fixed 1/60 s frame time two seconds are 120 frames; one frame either way is
            // allowed.
            Assert.InRange(splashFrames, 119, 121);
            // The first name is the blank placeholder sprite named after the Cubey child; later
            // ones come from a LoadAll sheet named splash_cubey_0 to _7, of which only 0 to 3 may
            // be shown.
            Assert.Equal(new[] { "Cubey", "splash_cubey_1", "splash_cubey_2", "splash_cubey_3", "splash_cubey_0", "splash_cubey_1" },
                         frames.GetRange(0, 6));
            Assert.DoesNotContain("splash_cubey_4", frames);
            Assert.Null(harness.Find("SplashScreenLandscape(Clone)"));
        }
    }

    [Fact]
    public void TitleShowsTheSavedHighScoreAsMinutesSecondsHundredths()
    {
        using (Harness harness = new Harness())
        {
            harness.Player.Frames(3);
            DataManager.Instance.HighScore = 3725.456f;

            harness.ToTitle();

            // 3725.456 s is 62 minutes (3720 s) and 5.456 s, and the hundredths round up to 46.
            Assert.Equal("62:05.46", harness.Find("Text").GetComponent<TextMesh>().text);
        }
    }
}
