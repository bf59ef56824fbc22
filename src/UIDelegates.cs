/*
 * Static button handlers. The scene-opening and sound handlers do nothing while the curtain
 * animates. The sound handlers apply the setting live and persist it through DataManager, and the
 * control handlers undo, reset or commit analog stick edits.
 */
using UnityEngine;

public static class UIDelegates
{
    public static void CreditsButton()
    {
        if (CurtainManager.Instance.IsAnimating)
        {
            return;
        }

        SceneManager.Instance.SetCurrentSceneChild(new CreditsScene());
    }

    public static void CalibrationButton()
    {
        if (CurtainManager.Instance.IsAnimating)
        {
            return;
        }

        SceneManager.Instance.SetCurrentSceneChild(new CalibrationScene());
    }

    /// <summary>
    /// Applies the setting to playback first, then records and saves it so it persists.
    /// </summary>
    public static void SFXButton(bool val)
    {
        if (CurtainManager.Instance.IsAnimating)
        {
            return;
        }

        SoundManager.Instance.ToggleSFXOnOff(val);
        DataManager.Instance.IsSFXPlaying = val;
        DataManager.Instance.Save();
    }

    public static void BGMButton(bool val)
    {
        if (CurtainManager.Instance.IsAnimating)
        {
            return;
        }

        SoundManager.Instance.ToggleBGMOnOff(val);
        DataManager.Instance.IsBGMPlaying = val;
        DataManager.Instance.Save();
    }

    /// <summary>
    /// Unlike the handlers above, this handler and the control handlers below are not blocked while
    /// the curtain animates.
    /// </summary>
    public static void BackButton()
    {
        SceneManager.Instance.NotifyExit();
    }

    public static void ControlCancelButton()
    {
        SceneManager.Instance.NotifyExit();
        AnalogSticksManager.Instance.UndoStickModification();
    }

    public static void ControlDefaultButton()
    {
        AnalogSticksManager.Instance.DefaultStickModification();
    }

    public static void ControlSaveButton()
    {
        SceneManager.Instance.NotifyExit();
        AnalogSticksManager.Instance.SetStickModification();
        // Stores the old position fields as two-element [x, y] arrays, along with their scales,
        // then saves once.
        AnalogSticksManager.AnalogStickSettings settings = AnalogSticksManager.Instance.GetSettings();

        DataManager.Instance.LeftAnalogPos = new float[] { settings.leftOldPosition.x, settings.leftOldPosition.y };
        DataManager.Instance.RightAnalogPos = new float[] { settings.rightOldPosition.x, settings.rightOldPosition.y };
        DataManager.Instance.LeftAnalogScale = settings.leftOldScale;
        DataManager.Instance.RightAnalogScale = settings.rightOldScale;
        DataManager.Instance.Save();
    }
}
