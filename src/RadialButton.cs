/*
 * A Button that fires a start delegate on mouse up and, once OnPress has started a timer, fires an
 * end delegate after the timer reaches the duration. Both delegates fire only while IsActive is
 * true. UpdateButton must be called each frame for the timer to advance.
 */
using UnityEngine;

public class RadialButton : Button
{
    
    private const float DEFAULT_TAP_TIME = 1.0f;
    private const float ON_TAP_SCALE = 1.3f;

    private TapDelegate m_onTapStartDelegate;
    private TapDelegate m_onTapEndDelegate;

    /// <summary>
    /// A timer of -1 marks the idle state. The multiplier scales deltaTime while the timer runs and
    /// is 0 when idle.
    /// </summary>
    protected float m_tapAnimDuration = 0.05f;
    protected float m_tapAnimTimer = -1.0f;
    protected float m_tapAnimMultiplier = 1.0f;

    private bool m_isActive = true;

    public delegate void TapDelegate();

    public void Initialize()
    {
        Initialize(DEFAULT_TAP_TIME);
    }

    /// <summary>
    /// Resets the timer to idle, then stores the duration; the parameterless overload uses 1
    /// second.
    /// </summary>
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

    public override void UpdateButton(float deltaTime)
    {
        base.UpdateButton(deltaTime);
        _UpdateTapAnimation(deltaTime);
    }

    protected virtual void _StartTapAnimation()
    {
        m_tapAnimTimer = 0.0f;
        m_tapAnimMultiplier = 1.0f;
    }

    /// <summary>
    /// Requires the inherited m_scaler to be set. With a duration of 1 and dt of 0.25, the fourth
    /// update reaches 1.0, returns the timer to idle, and fires the end delegate.
    /// </summary>
    protected virtual void _UpdateTapAnimation(float deltaTime)
    {
        if (m_scaler == null)
        {
            return;
        }

        // Before OnPress the timer is still -1 here, so nothing advances.
        if (m_tapAnimTimer != -1.0f)
        {
            m_tapAnimTimer += deltaTime * m_tapAnimMultiplier;

            if (m_tapAnimTimer >= m_tapAnimDuration)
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

    public bool IsActive
    {
        get
        {
            return m_isActive;
        }
        set
        {
            m_isActive = value;
        }
    }

    /// <summary>
    /// A delegate that is unset or an inactive button makes both tap callbacks silent.
    /// </summary>
    private void _OnTapStart()
    {
        if (m_onTapStartDelegate != null && m_isActive)
        {
            m_onTapStartDelegate();
        }
    }

    private void _OnTapEnd()
    {
        if (m_onTapEndDelegate != null && m_isActive)
        {
            m_onTapEndDelegate();
        }
    }
}
