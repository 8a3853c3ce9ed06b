using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// After 'delay' passes, the scene goes to scene 'scene'.
/// </summary>
public class SwitchSceneAfterDelay : MonoBehaviour
{
    public string scene = "";
    public float delay = 5.0f;

    private void Start()
    {
        StartCoroutine(waitAndSwitch());
    }

    IEnumerator waitAndSwitch()
    {
        // WaitForSeconds uses scaled time, so a timeScale of 0 holds the switch.
        yield return new WaitForSeconds(delay);
        SceneManager.LoadScene(scene);
    }
}
