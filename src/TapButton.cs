/*
 * A Button that fires start and position delegates on mouse up, and plays a scale pulse after
 * OnPress. The timer rises to the duration while the scale lerps from 1 to 1.1, then reverses and
 * falls back to zero, after which the end delegate fires. The scale goes through the inherited
 * m_scaler, and nothing animates without it.
 */
using UnityEngine;

public class TapButton : Button
{

    // seconds
    private const float DEFAULT_TAP_TIME = 0.05f;
    private const float ON_TAP_SCALE = 1.1f;

    public delegate void TapDelegate();
    public delegate void ParamDelegate(Vector2 pos);

    private TapDelegate m_onTapStartDelegate;
    private TapDelegate m_onTapEndDelegate;
    private ParamDelegate m_paramDelegate;

    /// <summary>
    /// A timer of -1 means idle. The multiplier is +1 while growing, -1 while shrinking and 0 when
    /// idle.
    /// </summary>
    protected float m_tapAnimDuration = DEFAULT_TAP_TIME;
    protected float m_tapAnimTimer = -1.0f;
    protected float m_tapAnimMultiplier = 1.0f;

    public void Initialize()
    {
        Initialize(DEFAULT_TAP_TIME);
    }

    public void Initialize(float tapAnimDuration)
    {
        _Initialize();
        m_tapAnimDuration = tapAnimDuration;
    }

    protected override void _Initialize()
    {
        base._Initialize();
        m_tapAnimTimer = -1.0f;
        m_tapAnimMultiplier = 0.0f;
    }

    protected override void _OnMouseUp()
    {
        base._OnMouseUp();
        _OnTapStart();
    }

    public void OnPress()
    {
        _StartTapAnimation();
    }

    /// <summary>
    /// Does not call base.UpdateButton, so only the tap pulse advances here.
    /// </summary>
    public override void UpdateButton(float deltaTime)
    {
        _UpdateTapAnimation(deltaTime);
    }

    protected virtual void _StartTapAnimation()
    {
        m_tapAnimTimer = 0.0f;
        m_tapAnimMultiplier = 1.0f;
    }

    /// <summary>
    /// Trace with duration 0.05 and dt 0.025: scales 1.05, then 1.1 (which reverses direction),
    /// then 1.05, then 1.0 at a timer of 0, where the timer goes idle and the end delegate fires.
    /// </summary>
    protected virtual void _UpdateTapAnimation(float deltaTime)
    {
        if (m_scaler == null)
        {
            return;
        }

        if (m_tapAnimTimer != -1.0f)
        {
            m_tapAnimTimer += deltaTime * m_tapAnimMultiplier;
            float ratio = m_tapAnimTimer / m_tapAnimDuration;
            // Mathf.Lerp clamps the ratio to 0..1, so an overshooting timer still caps the scale
            // at ON_TAP_SCALE and a negative timer gives 1.
            float tapScale = Mathf.Lerp(1.0f, ON_TAP_SCALE, ratio);
            m_scaler.Scale(tapScale);

            // Reaching the duration reverses direction instead of stopping. The end delegate fires
            // only once the timer falls to zero or below.
            if (m_tapAnimTimer >= m_tapAnimDuration)
            {
                m_tapAnimMultiplier = -1.0f;
            }
            else if (m_tapAnimTimer <= 0.0f)
            {
                m_tapAnimTimer = -1.0f;
                m_tapAnimMultiplier = 0.0f;
                _OnTapEnd();
            }
        }
    }

    public void SetStartDelegate(TapDelegate tapStartDelegate)
    {
        m_onTapStartDelegate = tapStartDelegate;
    }

    public void SetEndDelegate(TapDelegate tapEndDelegate)
    {
        m_onTapEndDelegate = tapEndDelegate;
    }

    private void _OnTapStart()
    {
        if (m_onTapStartDelegate != null)
        {
            m_onTapStartDelegate();
        }
        if (m_paramDelegate != null)
        {
            // Passes the button's world position with z dropped.
            m_paramDelegate((Vector2)this.transform.position);
        }
    }

    private void _OnTapEnd()
    {
        if (m_onTapEndDelegate != null)
        {
            m_onTapEndDelegate();
        }
    }

    public void SetParamDelegate(ParamDelegate pDelegate)
    {
        m_paramDelegate = pDelegate;
    }
}
