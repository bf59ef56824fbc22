using UnityEngine;

/// <summary>
/// Button.
/// </summary>
public class Button : MonoBehaviour
{
	protected Transform m_transform;
	protected Scaler m_scaler;
	protected Vector3 m_initScale = Vector3.zero;
	
	/// <summary>
	/// Initialize this instance.
	/// </summary>
	protected virtual void _Initialize()
	{
		m_transform = transform;
		// Stored for the Scaler as the reference scale; set only when _Initialize runs.
		m_initScale = m_transform.localScale;
		m_scaler = new Scaler (m_transform,m_initScale);
	}
	
	/// <summary>
	/// Gets the button scaler.
	/// </summary>
	/// <value>The button scaler.</value>
	public Scaler ButtonScaler
	{
		get {
			return m_scaler;
		}
	}
	
	/// <summary>
	/// Notifies the button down.
	/// </summary>
	public void NotifyButtonDown()
	{
		// Public entry points forward to the protected hooks, so subclasses override only the
		// hooks.
		_OnMouseDown();
	}
	
	/// <summary>
	/// Raises the mouse down event.
	/// </summary>
	protected virtual void _OnMouseDown()
	{
		
	}
	
	/// <summary>
	/// Notifies the button up.
	/// </summary>
	public void NotifyButtonUp()
	{
		_OnMouseUp();
	}
	
	/// <summary>
	/// Raises the mouse up event.
	/// </summary>
	protected virtual void _OnMouseUp()
	{
		
	}
	
	/// <summary>
	/// Updates the button.
	/// </summary>
	/// <param name="deltaTime">Delta time.</param>
	public virtual void UpdateButton(float deltaTime)
	{
		
	}
}
