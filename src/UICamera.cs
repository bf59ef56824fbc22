/*
 * Publishes this object's Camera statically and, for an orthographic camera, makes one world unit
 * match one screen pixel.
 */
using UnityEngine;

public class UICamera : MonoBehaviour 
{
	private static Camera s_instance = null;

	public static Camera Instance
	{
		get
		{
			return s_instance;
		}
	}

	private void Awake()
	{
		s_instance = camera;
		camera.orthographicSize = Screen.height / 2f;
	}
}
