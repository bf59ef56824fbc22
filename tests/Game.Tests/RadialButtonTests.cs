/*
 * Drives a RadialButton by hand through its notify, press and update calls, and counts how often
 * its start and end delegates run.
 */
using UnityEngine;
using Xunit;

public class RadialButtonTests
{
    /// <summary>
    /// xUnit builds a new instance of the test class for each test, so both counters start at zero
    /// in every test.
    /// </summary>
    private int m_starts;
    private int m_ends;

    private RadialButton _NewButton()
    {
        RadialButton button = new GameObject("RadialButton").AddComponent<RadialButton>();
        button.Initialize();
        button.SetStartDelegate(() => m_starts++);
        button.SetEndDelegate(() => m_ends++);
        return button;
    }

    [Fact]
    public void StartFiresOnReleaseAndEndOnceAfterOneSecond()
    {
        using (new Harness(boot: false))
        {
            RadialButton button = _NewButton();
            button.NotifyButtonDown();
            button.OnPress();
            Assert.Equal(0, m_starts);
            button.NotifyButtonUp();
            Assert.Equal(1, m_starts);

            // Three steps of 0.25 add up to 0.75 s, short of a second. The fourth step reaches 1.0
            // and fires the end once, and later updates don't fire it again.
            for (int i = 0; i < 3; i++)
            {
                button.UpdateButton(0.25f);
            }
            Assert.Equal(0, m_ends);
            button.UpdateButton(0.25f);
            Assert.Equal(1, m_ends);
            button.UpdateButton(1f);
            button.UpdateButton(1f);
            Assert.Equal(1, m_ends);
        }
    }

    [Fact]
    public void IsActiveGatesBothDelegates()
    {
        using (new Harness(boot: false))
        {
            RadialButton button = _NewButton();
            button.IsActive = false;
            button.OnPress();
            button.NotifyButtonUp();
            button.UpdateButton(1f);
            Assert.Equal(0, m_starts);
            Assert.Equal(0, m_ends);

            // Press and release alone fire start here, with no NotifyButtonDown.
            button.IsActive = true;
            button.OnPress();
            button.NotifyButtonUp();
            button.UpdateButton(1f);
            Assert.Equal(1, m_starts);
            Assert.Equal(1, m_ends);
        }
    }
}
