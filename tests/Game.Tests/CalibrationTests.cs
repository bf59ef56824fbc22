/*
 * Drives the calibration scene, opened from settings, with simulated touches: dragging the left
 * stick, pinching to resize it, then saving, cancelling, escaping or resetting to the default
 * layout. The helpers open calibration and wait out the scene change, then read the left stick's
 * world position and scale from the analog sticks manager. A saved layout is stored through the
 * data manager and must come back after a relaunch. Edits that are not saved must revert.
 */
using UnityEngine;
using Xunit;

public class CalibrationTests
{
    private static void _StartCalibration(Harness harness)
    {
        harness.OpenSettings();
        harness.Tap("CalibrateButton");
        // 130 frames cover the scene change. The asserts check that calibration is current and the
        // curtains have stopped before any touch is sent.
        harness.Player.Frames(130);
        Assert.IsType<CalibrationScene>(SceneManager.Instance.CurrentScene);
        Assert.False(CurtainManager.Instance.IsAnimating);
    }

    private static Vector3 _LeftRoot()
    {
        return AnalogSticksManager.Instance.LeftStickWorldPosition;
    }

    private static float _LeftScale()
    {
        return AnalogSticksManager.Instance.LeftStickScale.x;
    }

    /// <summary>One finger held above the left stick for 5 frames, and the frame it lifts: 6 steps of 20 px.</summary>
    private static void _DragLeftStickUp(Harness harness)
    {
        harness.Player.Down(0, 192, 400);
        harness.Player.Frames(5);
        // Worked: six 20 px steps move the root 120 units, from world y -240 to -120, as the tests
        // below assert.
        harness.Player.Up(0);
        harness.Player.Frames(1);
    }

    /// <summary>Two fingers in the left half, spread by step pixels more each frame.</summary>
    private static void _Pinch(Harness harness, int step, int frames)
    {
        // The fingers start 200 px apart and both lie in the left half. Each later frame widens
        // the gap by 2 * step (a negative step narrows it).
        harness.Player.Down(0, 200, 400);
        harness.Player.Down(1, 400, 400);
        harness.Player.Frames(1);
        for (int i = 1; i <= frames; ++i)
        {
            harness.Player.Move(0, 200 - step * i, 400);
            harness.Player.Move(1, 400 + step * i, 400);
            harness.Player.Frames(1);
        }
    }

    [Fact]
    public void CalibrateDragAndSaveKeepTheLayoutForTheNextBoot()
    {
        using (Harness harness = new Harness())
        {
            _StartCalibration(harness);
            // Calibration hides the settings screen; after Save it must be active again.
            Assert.False(SettingsScreenManager.Instance.gameObject.activeSelf);
            // The buttons, header and instruction texts are checked at fixed fractional positions
            // of the screen.
            harness.AssertAt(0.35f, 0.2f, "Save");
            harness.AssertAt(0.65f, 0.2f, "Cancel");
            harness.AssertAt(0.5f, 0.2f, "Default");
            harness.AssertAt(0.5f, 0.8f, "Header");
            harness.AssertAt(0.35f, 0.5f, "Instructions1");
            harness.AssertAt(0.65f, 0.5f, "Instructions2");

            _DragLeftStickUp(harness);
            Assert.Equal(new Vector3(-448, -120, 0), _LeftRoot());

            harness.Tap("Save");
            harness.Player.Frames(130);
            Assert.IsType<SettingsScene>(SceneManager.Instance.CurrentScene);
            Assert.True(SettingsScreenManager.Instance.gameObject.activeSelf);
            // The stored position is in screen pixels, {192, 280}, while the root above is checked
            // in world units.
            Assert.Equal(new float[] { 192, 280 }, DataManager.Instance.LeftAnalogPos);

            harness.Relaunch();
            harness.Player.Frames(3);
            // After a relaunch the saved left layout is applied again, while the right stick keeps
            // its default world position.
            Assert.Equal(new Vector3(-448, -120, 0), _LeftRoot());
            Assert.Equal(new Vector3(448, -240, 0), AnalogSticksManager.Instance.RightStickWorldPosition);
        }
    }

    [Fact]
    public void DragMovesTwentyPixelsAFrameOnlyWhileTheStickStaysInItsHalf()
    {
        using (Harness harness = new Harness())
        {
            _StartCalibration(harness);
            // A touch far from the left stick's root leaves it in place.
            harness.Player.Down(0, 600, 160);
            harness.Player.Frames(3);
            Assert.Equal(new Vector3(-448, -240, 0), _LeftRoot());

            // A 10 px move does not shift the stick. The 108 px move below to x 300 shifts it 40
            // units over two frames, 20 per frame.
            harness.Player.Move(0, 192 + 10, 160);
            harness.Player.Frames(3);
            Assert.Equal(new Vector3(-448, -240, 0), _LeftRoot());

            harness.Player.Move(0, 300, 160);
            harness.Player.Frames(2);
            Assert.Equal(new Vector3(-408, -240, 0), _LeftRoot());
        }
    }

    [Fact]
    public void PinchResizesWithinItsLimitsAndSnapsToEvenTenths()
    {
        using (Harness harness = new Harness())
        {
            _StartCalibration(harness);
            // Worked: three frames of 2 px spread give a held scale of 1.08. Release snaps it to
            // the even tenth 1.2.
            _Pinch(harness, 2, 3);
            Assert.Equal(1.08f, _LeftScale(), 4);
            harness.Player.Up(0);
            harness.Player.Up(1);
            harness.Player.Frames(2);
            Assert.Equal(1.2f, _LeftScale(), 4);

            // A long outward pinch stops at the upper limit 1.6, and a long inward one stops at
            // 0.2. Releasing at 0.2 leaves it there.
            _Pinch(harness, 2, 60);
            Assert.Equal(1.6f, _LeftScale(), 4);
            harness.Release();

            _Pinch(harness, -1, 80);
            Assert.Equal(0.2f, _LeftScale(), 4);
            harness.Release();
            Assert.Equal(0.2f, _LeftScale(), 4);
        }
    }

    [Fact]
    public void CancelAndEscapeUndoTheEditsAndDefaultResetsThem()
    {
        using (Harness harness = new Harness())
        {
            _StartCalibration(harness);
            _DragLeftStickUp(harness);

            // Default restores the default root without leaving the calibration scene. Further
            // edits are still possible: the pinch after it ends at 1.2.
            harness.Tap("Default");
            harness.Player.Frames(10);
            Assert.Equal(new Vector3(-448, -240, 0), _LeftRoot());
            Assert.IsType<CalibrationScene>(SceneManager.Instance.CurrentScene);
            _Pinch(harness, 2, 3);
            harness.Release();
            Assert.Equal(1.2f, _LeftScale(), 4);

            // Cancel drops both the pinch and the drag, leaving scale 1 and the default root.
            harness.Tap("Cancel");
            harness.Player.Frames(130);
            Assert.IsType<SettingsScene>(SceneManager.Instance.CurrentScene);
            Assert.Equal(1f, _LeftScale(), 4);
            Assert.Equal(new Vector3(-448, -240, 0), _LeftRoot());

            harness.Tap("CalibrateButton");
            harness.Player.Frames(130);
            _DragLeftStickUp(harness);
            // Escape undoes the drag like Cancel. The stored left position keeps {-999, -999}, the
            // value a fresh data manager has before any save.
            harness.Player.Key("Escape");
            harness.Player.Frames(130);
            Assert.IsType<SettingsScene>(SceneManager.Instance.CurrentScene);
            Assert.Equal(new Vector3(-448, -240, 0), _LeftRoot());
            Assert.Equal(new float[] { -999, -999 }, DataManager.Instance.LeftAnalogPos);

            // A settings object built with its default constructor gives scale 1 and the default
            // root.
            AnalogSticksManager.Instance.SetSettings(new AnalogSticksManager.AnalogStickSettings());
            Assert.Equal(1f, _LeftScale(), 4);
            Assert.Equal(new Vector3(-448, -240, 0), _LeftRoot());
        }
    }
}
