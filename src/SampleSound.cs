using UnityEngine;

/// <summary>
/// Sample sound.
/// </summary>
public class SampleSound : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}
}
