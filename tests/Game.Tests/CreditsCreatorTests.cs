using UnityEngine;
using Xunit;

public class CreditsCreatorTests
{
    [Fact]
    public void CreditsLayOutAndScrollUp()
    {
        using (Harness harness = new Harness())
        {
            harness.Player.Add("CreditsCreator");
            harness.Player.Frames(60);

            string dump = harness.Player.Dump();
            Assert.Contains("text \"Credits\"", dump);
            Assert.Contains("text \"Second Dev\"", dump);
            // 10 units a second.
            Assert.Equal(10f, GameObject.Find("CreditsCreator").transform.position.y, 3);
            Assert.Equal(-63.75f + 10f, GameObject.Find("Project Managers").transform.position.y, 3);
        }
    }

    [Fact]
    public void LinesSitAtTheComputedPositions()
    {
        using (Harness harness = new Harness(boot: false))
        {
            harness.Player.Add("CreditsCreator");

            // A line of size 5 is (45 * 5 + 30) / 8 = 31.875; a member line of size 4 is 26.25.
            Assert.Equal(0f, _Y("Credits"));
            // One line of space, then line 2.
            Assert.Equal(-2 * 31.875f, _Y("Project Managers"));
            Assert.Equal(-26.25f, _Y("First Name"));
            Assert.Equal(-2 * 26.25f, _Y("Second Name"));
            // The members end at -116.25, which rounds up to line 4; the next group takes line 5.
            Assert.Equal(-5 * 31.875f, _Y("Developers"));
            Assert.Equal(-2 * 26.25f, _Y("Second Dev"));
        }
    }

    private static float _Y(string name)
    {
        return GameObject.Find(name).transform.localPosition.y;
    }
}
