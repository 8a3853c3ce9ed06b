using UnityEngine;

/// <summary>
/// On enable, the game object plays one ith possibility of a set of random sounds.
/// </summary>
public class PlaySoundOnEnable : MonoBehaviour
{
    public AudioSource[] randSounds = new AudioSource[0];

    private void OnEnable()
    {
        // Integer Random.Range excludes the upper bound, so the index always falls inside the
        // array.
        randSounds[Random.Range(0, randSounds.Length)].Play();
    }
}
