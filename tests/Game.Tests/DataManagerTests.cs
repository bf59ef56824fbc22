/*
 * Checks the data manager's persistence: every field written by Save must come back through Load
 * on a second instance, and Load with nothing saved must keep the defaults. Neither test boots the
 * game, so each manager is created and initialized by hand.
 */
using UnityEngine;
using Xunit;

public class DataManagerTests
{
    private static DataManager _NewDataManager()
    {
        // Each call makes a new component and calls Initialize before it returns, so every Load,
        // Save or CheckIfNewGame below runs on an initialized manager.
        DataManager manager = new GameObject("DataManager").AddComponent<DataManager>();
        manager.Initialize();
        return manager;
    }

    [Fact]
    public void SaveAndLoadRoundTripEveryField()
    {
        using (Harness harness = new Harness(boot: false))
        {
            DataManager saved = _NewDataManager();
            saved.IsTutorialEnabled = false;
            saved.IsSFXPlaying = false;
            saved.IsBGMPlaying = false;
            saved.HighScore = 61.25f;
            saved.LeftAnalogPos = new float[] { 120, 80 };
            saved.RightAnalogPos = new float[] { 1100, 90 };
            saved.LeftAnalogScale = 0.8f;
            saved.RightAnalogScale = 1.4f;
            saved.Save();

            // A separate instance does the reading, so the asserted values come from storage and
            // not from the saving object's fields.
            DataManager loaded = _NewDataManager();
            loaded.Load();

            Assert.False(loaded.IsTutorialEnabled);
            Assert.False(loaded.IsSFXPlaying);
            Assert.False(loaded.IsBGMPlaying);
            Assert.Equal(61.25f, loaded.HighScore);
            Assert.Equal(new float[] { 120, 80 }, loaded.LeftAnalogPos);
            Assert.Equal(new float[] { 1100, 90 }, loaded.RightAnalogPos);
            Assert.Equal(0.8f, loaded.LeftAnalogScale);
            Assert.Equal(1.4f, loaded.RightAnalogScale);
            // Once a save exists, CheckIfNewGame reports false.
            Assert.False(loaded.CheckIfNewGame());
        }
    }

    [Fact]
    public void MissingFileKeepsTheDefaults()
    {
        using (Harness harness = new Harness(boot: false))
        {
            DataManager manager = _NewDataManager();
            // With nothing saved, the manager reports a new game. Load then keeps the defaults:
            // flags on, high score 0, left position {-999, -999} and right scale 1.
            Assert.True(manager.CheckIfNewGame());

            manager.Load();

            Assert.True(manager.IsTutorialEnabled);
            Assert.True(manager.IsSFXPlaying);
            Assert.True(manager.IsBGMPlaying);
            Assert.Equal(0f, manager.HighScore);
            Assert.Equal(new float[] { -999, -999 }, manager.LeftAnalogPos);
            Assert.Equal(1f, manager.RightAnalogScale);
        }
    }
}
