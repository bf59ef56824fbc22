/*
 * Runs a sound-effects on/off switch with matching button and label sprites. Initialize loads the
 * sprites, finds or adds the ToggleButton, a collider and the label renderer, then passes
 * SoundManager.Instance.ToggleSFX to the button. Each frame, _UpdateHandler forwards the elapsed
 * time to the button. A tap start presses the button unless the curtain animates or the settings
 * timeout is set. A tap end flips the toggle, updates the label and sends the new state through
 * UIDelegates.SFXButton.
 */
using UnityEngine;

public class SFXButtonHandler : ButtonHandler
{

	private const string ENABLED_IMAGE_PATH = "Source/Options/options_button_sfx_on";
	private const string DISABLED_IMAGE_PATH = "Source/Options/options_button_sfx_off";
	private const string ENABLED_LABEL_PATH = "Source/Options/options_label_sfx_on";
	private const string DISABLED_LABEL_PATH = "Source/Options/options_label_sfx_off";
	private const string LABEL_NAME = "SFXLabel";

	private Sprite m_enabled;
	private Sprite m_disabled;
	private ToggleButton m_button;
	private Sprite m_enabledLabel;
	private Sprite m_disabledLabel;
	private SpriteRenderer m_label;
	
	public void Initialize() {
		m_enabled = Resources.Load<Sprite>(ENABLED_IMAGE_PATH);
		m_disabled = Resources.Load<Sprite>(DISABLED_IMAGE_PATH);
		m_button = GetComponent<ToggleButton>();
		if (m_button == null) {
			m_button = gameObject.AddComponent<ToggleButton>();
		}

		m_enabledLabel = Resources.Load<Sprite>(ENABLED_LABEL_PATH);
		m_disabledLabel = Resources.Load<Sprite>(DISABLED_LABEL_PATH);

		// A child named LABEL_NAME is reused if one exists. Only when none exists is a new
		// GameObject created.
		Transform labelTransform = transform.FindChild(LABEL_NAME);
		GameObject label = labelTransform != null ? labelTransform.gameObject : null;
		if (label == null) {
			label = new GameObject(LABEL_NAME);
		}
		// The label is parented and its local scale reset whether it was found or created.
		// Assigning transform.parent keeps world scale, so without the reset a new label would
		// have its local scale divided by this object's scale.
		label.transform.parent = transform;
		label.transform.localScale = Vector3.one;
		// A found child that lacks a SpriteRenderer gets one added, so it is never replaced by a
		// duplicate.
		m_label = label.GetComponent<SpriteRenderer>();
		if (m_label == null) {
			m_label = label.AddComponent<SpriteRenderer>();
		}

		// All four sprites must load. Otherwise Initialize returns before the button is
		// initialized or tap delegates are registered, and taps never reach this handler.
		if (m_enabled == null || m_disabled == null || m_enabledLabel == null || m_disabledLabel == null) {
            return;
		}
		
		m_button.Initialize(SoundManager.Instance.ToggleSFX, m_enabled, m_disabled);

		// The label starts in step with the state the ToggleButton reports right after its own
		// Initialize.
		if (m_button.IsToggled) {
			m_label.sprite = m_enabledLabel;
		}
		else {
			m_label.sprite = m_disabledLabel;
		}

        if (m_button.GetComponent<BoxCollider2D>() == null) {
            m_button.gameObject.AddComponent<BoxCollider2D>();
        }
        m_button.SetStartDelegate(new TapButton.TapDelegate(_OnTapStart));
        m_button.SetEndDelegate(new TapButton.TapDelegate(_OnTapEnd));
	}
	
	protected override void _UpdateHandler(float dt) {
		m_button.UpdateButton(dt);
	}

	protected override void _OnTapStart() {
		if (CurtainManager.Instance.IsAnimating 
		    || SettingsScreenManager.Instance.Timeout) {
			return;
		}
		base._OnTapStart();
		if (m_button != null) {
			m_button.OnPress();
		}
	}

	protected override void _OnTapEnd() {
		base._OnTapEnd();
		// Toggle runs first so that the label and the UIDelegates call both see the new state. For
		// example, on becomes off, the label shows the off sprite and SFXButton(false) is sent.
		m_button.Toggle();
		if (m_button.IsToggled) {
			m_label.sprite = m_enabledLabel;
		}
		else {
			m_label.sprite = m_disabledLabel;
		}
		UIDelegates.SFXButton(m_button.IsToggled);
	}
	
	protected override void _Dispose() {
		m_enabled = null;
		m_disabled = null;
		m_button = null;
		m_enabledLabel = null;
		m_disabledLabel = null;
		m_label = null;
	}
}
