/*
 * Drives the settings screen of a booted game through taps, key presses and frame counts, then
 * checks scenes, positions, sprites, audio and printed output. The frame counts matter.
 * OpenSettings waits 150 frames after the tap, while the last test shows that at 90 frames the
 * curtains still animate and taps are ignored.
 */
using UnityEngine;
using Xunit;

public class SettingsTests
{
    /// <summary>
    /// Toggle states are read from the name of the sprite on an object's SpriteRenderer.
    /// </summary>
    private static string _Sprite(Harness harness, string name)
    {
        return harness.Find(name).GetComponent<SpriteRenderer>().sprite.name;
    }

    [Fact]
    public void SettingsOpenFromTheTitleAndBackOrEscapeReturns()
    {
        using (Harness harness = new Harness())
        {
            harness.OpenSettings();

            Assert.Null(harness.Find("TitleScene(Clone)"));
            Assert.Null(harness.Find("title_settings"));
            // The same curtain position is checked again when the credits return to the settings.
            Assert.Equal(new Vector3(-985.6f, 0, 0), CurtainManager.Instance.LeftCurtain.transform.position);
            // Positions are fractions of the screen, mapped to world units centred on it: 0.5
            // lands on 0, so Options sits on the vertical centre line.
            harness.AssertAt(0.4f, 0.525f, "BGMButton");
            harness.AssertAt(0.6f, 0.525f, "SFXButton");
            harness.AssertAt(0.4f, 0.3f, "CalibrateButton");
            harness.AssertAt(0.6f, 0.3f, "CreditsButton");
            harness.AssertAt(0.9f, 0.775f, "BackButton");
            harness.AssertAt(0.5f, 0.75f, "Options");
            harness.AssertAt(0.41f, 0.1f, "EULA");
            harness.AssertAt(0.525f, 0.1f, "PP");

            harness.Tap("BackButton");
            harness.Player.Frames(100);
            Assert.IsType<TitleScene>(SceneManager.Instance.CurrentScene);
            Assert.Equal(new Vector3(0, 400, 0), harness.Find("Logo Root").transform.position);
            Assert.True(SettingsScreenManager.Instance == null);

            harness.Tap("title_settings");
            harness.Player.Frames(150);
            // Escape does what BackButton does.
            harness.Player.Key("Escape");
            harness.Player.Frames(100);
            Assert.IsType<TitleScene>(SceneManager.Instance.CurrentScene);
            Assert.NotNull(harness.Find("Logo Root"));
        }
    }

    [Fact]
    public void MusicAndEffectsTogglesMuteSaveAndComeBackOnTheNextBoot()
    {
        using (Harness harness = new Harness())
        {
            harness.OpenSettings();
            harness.Tap("BGMButton");
            harness.Player.Frames(10);
            harness.Tap("SFXButton");
            harness.Player.Frames(10);

            Assert.Equal("options_button_bgm_off", _Sprite(harness, "BGMButton"));
            Assert.Equal("options_label_bgm_off", _Sprite(harness, "BGMLabel"));
            Assert.Equal("options_button_sfx_off", _Sprite(harness, "SFXButton"));
            Assert.Equal("options_label_sfx_off", _Sprite(harness, "SFXLabel"));
            Assert.Equal(0f, harness.Find("bg001(Clone)").GetComponent<AudioSource>().volume);
            // Only output printed after this mark is searched, so the earlier taps can't match.
            int mark = harness.Text.Length;
            harness.Tap("BGMButton");
            harness.Player.Frames(10);
            // With effects still off, turning music back on stops the effect sound at volume 0 and
            // plays no effect sound. It also restores the music volume to 0.6.
            Assert.Contains("[audio] Stop se001(Clone) volume 0", harness.Text.Substring(mark));
            Assert.DoesNotContain("Play se001", harness.Text.Substring(mark));
            Assert.Equal(0.6f, harness.Find("bg001(Clone)").GetComponent<AudioSource>().volume);
            // Music is turned off again so that both are off when saved.
            harness.Tap("BGMButton");
            harness.Player.Frames(10);

            // Relaunch keeps the same data folder, so the new boot reads the muted settings back.
            harness.Relaunch();
            harness.OpenSettings();
            Assert.False(harness.Find("bg001(Clone)").GetComponent<AudioSource>().isPlaying);
            Assert.Equal(0f, harness.Find("bg001(Clone)").GetComponent<AudioSource>().volume);
            Assert.Equal("options_button_bgm_off", _Sprite(harness, "BGMButton"));
            Assert.Equal("options_button_sfx_off", _Sprite(harness, "SFXButton"));
        }
    }

    [Fact]
    public void EulaAndPrivacyButtonsOpenTheirPagesOutsideTheTimeout()
    {
        using (Harness harness = new Harness())
        {
            harness.OpenSettings();
            harness.Tap("EULA");
            // PP tapped right after EULA opens nothing. 40 frames after the EULA tap, it opens its
            // page.
            harness.Tap("PP");
            harness.Player.Frames(10);
            Assert.Contains("[OpenURL] http://www.gamestudio.example/legal/mobile_eula.php", harness.Text);
            Assert.DoesNotContain("privacy", harness.Text);

            harness.Player.Frames(30);
            harness.Tap("PP");
            harness.Player.Frames(10);
            Assert.Contains("[OpenURL] http://www.gamestudio.example/legal/mobile_privacy_policy.php", harness.Text);
        }
    }

    [Fact]
    public void CreditsRollBetweenTheCurtainsAndReturnToTheSettings()
    {
        using (Harness harness = new Harness())
        {
            harness.OpenSettings();
            harness.Tap("CreditsButton");
            // 70 frames after the tap the credits scene is current, the settings are hidden and
            // the curtains are still moving.
            harness.Player.Frames(70);
            Assert.IsType<CreditsScene>(SceneManager.Instance.CurrentScene);
            Assert.False(SettingsScreenManager.Instance.gameObject.activeSelf);
            Assert.True(CurtainManager.Instance.IsAnimating);
            harness.Player.Frames(70);
            // Over 30 frames the credits text rises by 100 units.
            float start = harness.Find("CreditsText").transform.position.y;
            harness.Player.Frames(30);
            Assert.Equal(start + 100, harness.Find("CreditsText").transform.position.y, 2);

            // After 300 more frames the credits end by themselves, the settings show again and the
            // curtains are back in place.
            harness.Player.Frames(300);
            Assert.IsType<SettingsScene>(SceneManager.Instance.CurrentScene);
            Assert.Null(harness.Find("CreditsScene(Clone)"));
            Assert.True(SettingsScreenManager.Instance.gameObject.activeSelf);
            Assert.Equal(new Vector3(-985.6f, 0, 0), CurtainManager.Instance.LeftCurtain.transform.position);

            // BackButton and Escape each end the credits early, within 140 frames.
            harness.Tap("CreditsButton");
            harness.Player.Frames(150);
            harness.Tap("BackButton");
            harness.Player.Frames(140);
            Assert.IsType<SettingsScene>(SceneManager.Instance.CurrentScene);
            harness.Tap("CreditsButton");
            harness.Player.Frames(150);
            harness.Player.Key("Escape");
            harness.Player.Frames(140);
            Assert.IsType<SettingsScene>(SceneManager.Instance.CurrentScene);
        }
    }

    [Fact]
    public void TapsDuringTheCurtainAnimationAreIgnored()
    {
        using (Harness harness = new Harness())
        {
            harness.ToTitle();
            harness.Tap("title_settings");
            // At 90 frames the curtains still animate, so the BGM tap changes neither the sprite
            // nor the saved flag.
            harness.Player.Frames(90);
            Assert.True(CurtainManager.Instance.IsAnimating);
            harness.Tap("BGMButton");
            harness.Player.Frames(70);
            Assert.Equal("options_button_bgm_on", _Sprite(harness, "BGMButton"));
            Assert.True(DataManager.Instance.IsBGMPlaying);
        }
    }
}
