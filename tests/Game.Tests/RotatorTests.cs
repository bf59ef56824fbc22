/*
 * Checks a Rotator's angle after 90 frames of a booted game.
 */
using UnityEngine;
using Xunit;

public class RotatorTests
{
    [Fact]
    public void TurnsTenDegreesASecondAboutZ()
    {
        using (Harness harness = new Harness())
        {
            harness.Player.Add("Rotator");
            // 15 degrees at the 10 per second in the test's name is 1.5 s, so 90 frames stand for
            // 1.5 s at 60 frames a second.
            harness.Player.Frames(90);

            Vector3 angles = GameObject.Find("Rotator").transform.localEulerAngles;
            Assert.Equal(0f, angles.x);
            Assert.Equal(0f, angles.y);
            Assert.Equal(15f, angles.z, 3);
            Assert.Contains("Rotator  pos (0, 0, 0)  rot (0, 0, 15)", harness.Player.Dump());
        }
    }
}
