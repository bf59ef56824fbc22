using UnityEngine;

/// <summary>
/// Empty component; it holds no results logic.
/// </summary>
public class ResultsScene : MonoBehaviour 
{
    // Use this for initialization
    void Start () {
        
    }
    
    // Update is called once per frame
    void Update () {
        
    }
}
