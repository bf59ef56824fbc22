/*
 * Connects a TapButton to the credits action. Initialize finds or adds the TapButton and its
 * BoxCollider2D and registers the tap callbacks. A tap start is ignored during the curtain
 * animation or the settings timeout. A tap end sets the timeout and raises
 * UIDelegates.CreditsButton.
 */
using UnityEngine;

public class CreditsButtonHandler : ButtonHandler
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
		if (CurtainManager.Instance.IsAnimating
		    || SettingsScreenManager.Instance.Timeout) {
			return;
		}
		base._OnTapStart();
		m_button.OnPress();
	}
	
	protected override void _OnTapEnd () {
		SettingsScreenManager.Instance.SetTimeout();
		base._OnTapEnd();
		UIDelegates.CreditsButton();
	}
}
