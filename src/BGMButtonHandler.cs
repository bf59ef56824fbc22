/*
 * Runs a background-music on/off switch with matching button and label sprites. Initialize loads
 * the sprites, finds or adds the ToggleButton, a BoxCollider2D and a child label renderer, then
 * passes SoundManager.Instance.ToggleBGM to the button. Each frame, _UpdateHandler forwards the
 * elapsed time to the button. A tap start presses the button unless the curtain is animating or
 * the settings timeout is set. A tap end flips the toggle, updates the label and reports the new
 * state through UIDelegates.BGMButton.
 */
using UnityEngine;

public class BGMButtonHandler : ButtonHandler
{
	private const string ENABLED_IMAGE_PATH = "Source/Options/options_button_bgm_on";
	private const string DISABLED_IMAGE_PATH = "Source/Options/options_button_bgm_off";
	private const string ENABLED_LABEL_PATH = "Source/Options/options_label_bgm_on";
	private const string DISABLED_LABEL_PATH = "Source/Options/options_label_bgm_off";
	private const string LABEL_NAME = "BGMLabel";

	/// <summary>
	/// The on and off button sprites, which are handed to the ToggleButton. Resources.Load leaves a
	/// field null when its path holds no Sprite.
	/// </summary>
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
		// The label is looked up as a direct child named LABEL_NAME. If that child is missing or
		// has no SpriteRenderer, a new child is created. A found child with no renderer stays in
		// place next to the new one.
		Transform labelTransform = transform.FindChild(LABEL_NAME);
		m_label = labelTransform != null ? labelTransform.GetComponent<SpriteRenderer>() : null;
		if (m_label == null) {
			GameObject newLabel = new GameObject(LABEL_NAME);
			m_label = newLabel.AddComponent<SpriteRenderer>();
			newLabel.transform.parent = transform;
		}

		// All four sprites must load. Otherwise Initialize stops here, so the button is never
		// initialized and no tap delegates are registered.
		if (m_enabled == null || m_disabled == null || m_enabledLabel == null || m_disabledLabel == null) {
			return;
		}

		m_button.Initialize(SoundManager.Instance.ToggleBGM, m_enabled, m_disabled);

		// This sets the label to match the state the ToggleButton reports right after its own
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
		// Toggle runs first so that both the label and the UIDelegates call see the new state. For
		// example, off becomes on, the label shows the on sprite and BGMButton(true) is sent.
		m_button.Toggle();
		if (m_button.IsToggled) {
			m_label.sprite = m_enabledLabel;
		}
		else {
			m_label.sprite = m_disabledLabel;
		}
		UIDelegates.BGMButton(m_button.IsToggled);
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
