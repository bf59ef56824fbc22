/*
 * Base MonoBehaviour whose public Dispose and UpdateHandler forward to empty overridable hooks;
 * the tap-start hook plays a pop sound unless the curtain is animating.
 */
using UnityEngine;

public class ButtonHandler : MonoBehaviour
{
    public void Dispose()
    {
        _Dispose();
    }

    public void UpdateHandler(float dt)
    {
        _UpdateHandler(dt);
    }

    protected virtual void _OnTapStart()
    {
        if (CurtainManager.Instance.IsAnimating)
        {
            return;
        }

        SoundManager.Instance.PlaySoundOnce(SoundManager.GameSoundName.ButtonPop, 0f);
    }

    protected virtual void _OnTapEnd()
    {

    }

    protected virtual void _UpdateHandler(float dt)
    {

    }

    protected virtual void _Dispose()
    {

    }
}
