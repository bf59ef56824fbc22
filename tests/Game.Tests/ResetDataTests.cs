/*
 * Boots the game, changes four saved settings away from their defaults, and checks that ResetData
 * restores each of them.
 */
using Xunit;

public class ResetDataTests
{
    [Fact]
    public void ResetDataPutsTheDefaultsBack()
    {
        using (Harness harness = new Harness())
        {
            harness.Player.Frames(1);
            DataManager data = DataManager.Instance;
            data.IsBGMPlaying = false;
            data.HighScore = 42.5f;
            data.LeftAnalogPos = new float[] { 100, 200 };
            data.RightAnalogScale = 1.6f;

            data.ResetData();

            Assert.True(data.IsBGMPlaying);
            Assert.Equal(0f, data.HighScore);
            Assert.Equal(new float[] { -999, -999 }, data.LeftAnalogPos);
            Assert.Equal(1f, data.RightAnalogScale);
        }
    }
}
