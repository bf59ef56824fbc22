/*
 * Connects a TapButton to the save-controls action. Initialize finds or adds the button and its
 * collider and registers the callbacks. A tap start is blocked only while the curtain animates. A
 * tap end raises UIDelegates.ControlSaveButton without setting the settings timeout.
 */
using UnityEngine;

public class ControlSaveButtonHandler : ButtonHandler
{
	private TapButton m_button;

	public void Initialize () {
		m_button = GetComponent<TapButton>();
		if (m_button == null) {
			m_button = gameObject.AddComponent<TapButton>();
		}
		
		if (m_button.GetComponent<BoxCollider2D>() == null) {
			m_button.gameObject.AddComponent<BoxCollider2D>();
		}
		m_button.Initialize();
		m_button.SetStartDelegate(new TapButton.TapDelegate(_OnTapStart));
		m_button.SetEndDelegate(new TapButton.TapDelegate(_OnTapEnd));
	}
	
	protected override void _UpdateHandler(float dt) {
		m_button.UpdateButton(dt);
	}
	
	protected override void _Dispose() {
		m_button = null;
	}
	
	protected override void _OnTapStart () {
		if (CurtainManager.Instance.IsAnimating) {
			return;
		}
		base._OnTapStart();
		m_button.OnPress();
	}
	
	protected override void _OnTapEnd () {
		base._OnTapEnd();
		UIDelegates.ControlSaveButton();
	}
}
