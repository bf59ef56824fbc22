/*
 * A TapButton holding an on/off flag that shows the enabled or disabled sprite to match; Toggle
 * flips the flag and refreshes the sprite.
 */
using UnityEngine;

public class ToggleButton : TapButton
{
    protected SpriteRenderer m_spriteRenderer;
    protected Sprite m_enabledSprite;
    protected Sprite m_disabledSprite;
    protected bool m_toggle = true;

    /// <summary>
    /// The flag and sprites are set before _Initialize, which reads the renderer and draws the
    /// starting sprite. The sprite stays unchanged if the renderer or either sprite is null.
    /// </summary>
    public void Initialize(bool toggle, Sprite enabled, Sprite disabled)
    {
        m_toggle = toggle;
        m_enabledSprite = enabled;
        m_disabledSprite = disabled;
        _Initialize();
    }

    protected override void _Initialize()
    {
        base._Initialize();
        m_spriteRenderer = this.renderer as SpriteRenderer;
        _UpdateSprite();
    }

    public bool IsToggled
    {
        get
        {
            return m_toggle;
        }
    }

    public virtual void Toggle()
    {
        m_toggle = !m_toggle;
        _UpdateSprite();
    }

    private void _UpdateSprite()
    {
        if (m_spriteRenderer == null ||
            m_enabledSprite == null ||
            m_disabledSprite == null)
        {
            return;
        }

        m_spriteRenderer.sprite = m_toggle ? m_enabledSprite : m_disabledSprite;
    }
}
