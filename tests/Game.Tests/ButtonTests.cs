/*
 * Exercises three button behaviours: a tap button's start and end callbacks with its press scale
 * animation, a toggle button's sprite swap, and the sound manager's on/off switches applied to
 * sounds that are already playing. The first two tests build their components by hand without
 * booting the game. The sound test boots and goes to the title so that the sound manager and its
 * music object exist.
 */
using UnityEngine;
using Xunit;

public class ButtonTests
{
    [Fact]
    public void TapStartsOnReleaseThenGrowsShrinksAndEndsOnce()
    {
        using (Harness harness = new Harness(boot: false))
        {
            TapButton button = new GameObject("button").AddComponent<TapButton>();
            button.Initialize();
            int starts = 0;
            int ends = 0;
            button.SetStartDelegate(() => ++starts);
            button.SetEndDelegate(() => ++ends);

            // A press alone must not fire the start callback; it fires on release, so starts goes
            // from 0 to 1 only after NotifyButtonUp.
            button.NotifyButtonDown();
            Assert.Equal(0, starts);
            button.NotifyButtonUp();
            Assert.Equal(1, starts);

            // Worked numbers: each 0.025 s update grows the scale by 0.05 (1.05, then 1.1). The
            // next 0.05 s update brings it back to 1 and fires the end callback once. A further
            // update must not fire it again.
            button.OnPress();
            button.UpdateButton(0.025f);
            Assert.Equal(1.05f, button.transform.localScale.x, 4);
            button.UpdateButton(0.025f);
            Assert.Equal(1.1f, button.transform.localScale.x, 4);
            Assert.Equal(0, ends);
            button.UpdateButton(0.05f);
            Assert.Equal(1f, button.transform.localScale.x, 4);
            Assert.Equal(1, ends);
            button.UpdateButton(0.05f);
            Assert.Equal(1, ends);
        }
    }

    [Fact]
    public void ToggleShowsTheSpriteOfItsState()
    {
        using (Harness harness = new Harness(boot: false))
        {
            GameObject go = new GameObject("toggle");
            SpriteRenderer spriteRenderer = go.AddComponent<SpriteRenderer>();
            ToggleButton toggle = go.AddComponent<ToggleButton>();
            Sprite on = new Sprite { name = "on" };
            Sprite off = new Sprite { name = "off" };

            // Initialized untoggled, the renderer shows the off sprite; Toggle flips IsToggled and
            // the renderer then shows the on sprite.
            toggle.Initialize(false, on, off);
            Assert.Same(off, spriteRenderer.sprite);
            toggle.Toggle();
            Assert.True(toggle.IsToggled);
            Assert.Same(on, spriteRenderer.sprite);
        }
    }

    [Fact]
    public void SoundTogglesSetTheVolumeOfLiveSounds()
    {
        using (Harness harness = new Harness())
        {
            harness.ToTitle();
            AudioSource loop = SoundManager.Instance.PlayLoopSound(SoundManager.GameSoundName.Hamster_Shift).GetComponent<AudioSource>();
            AudioSource music = SoundManager.Instance.BGMGameObject.GetComponent<AudioSource>();
            // Two frames pass before isPlaying is checked.
            harness.Player.Frames(2);
            Assert.True(loop.isPlaying);

            SoundManager.Instance.ToggleSFXOnOff(false);
            SoundManager.Instance.ToggleBGMOnOff(false);
            harness.Player.Frames(2);
            // Switching off leaves the sounds in place with volume 0; switching on restores the
            // levels asserted below, 0.9 for the looping effect and 0.6 for the music.
            Assert.Equal(0f, loop.volume);
            Assert.Equal(0f, music.volume);

            SoundManager.Instance.ToggleSFXOnOff(true);
            SoundManager.Instance.ToggleBGMOnOff(true);
            harness.Player.Frames(2);
            Assert.Equal(0.9f, loop.volume);
            Assert.Equal(0.6f, music.volume);
        }
    }
}
