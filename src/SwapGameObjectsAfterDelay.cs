/*
 * At Start, activates the initial objects and deactivates the target ones. After delay seconds, a
 * coroutine reverses both.
 */
using UnityEngine;
using System.Collections;

public class SwapGameObjectsAfterDelay : MonoBehaviour
{
    public GameObject[] initial = new GameObject[0];
    public GameObject[] target = new GameObject[0];
    public float delay = 1.0f;

    private void Start()
    {
        setSwapped(false);
        StartCoroutine(waitAndSwitch());
    }

    IEnumerator waitAndSwitch()
    {
        yield return new WaitForSeconds(delay);
        setSwapped(true);
    }

    /// <summary>
    /// Each group is set to the state opposite the other's.
    /// </summary>
    private void setSwapped(bool swapped)
    {
        for (int i = 0; i < initial.Length; i++)
            initial[i].SetActive(!swapped);

        for (int i = 0; i < target.Length; i++)
            target[i].SetActive(swapped);
    }
}
