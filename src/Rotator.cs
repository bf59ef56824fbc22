using UnityEngine;

/// <summary>
/// Spins at 10 degrees per second around z, independent of frame rate.
/// </summary>
public class Rotator : MonoBehaviour {

	// Update is called once per frame
	void Update () {
        transform.Rotate(0, 0, 10 * Time.deltaTime);
	}
}
