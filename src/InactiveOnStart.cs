using UnityEngine;

/// <summary>
/// Class for opposite active states in Play mode to Edit mode
/// </summary>
public class InactiveOnStart : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        // Lets an object stay visible in the editor but start hidden in play.
        gameObject.SetActive(false);
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
