using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gathers the eggs that players reach and hatches each into a dino after hatchTime.
/// </summary>
public class EggHatchery : MonoBehaviour
{
    public string eggTag = "Egg";
    public float gatherDistance = 1.5f;
    public float hatchTime = 10.0f;
    public GameObject dinoPrefab = null;

    /// <summary>
    /// When each egg still hatching was gathered, oldest first.
    /// </summary>
    private List<float> gatherTimes = new List<float>();

    /// <returns>The eggs gathered and not hatched yet.</returns>
    public int count()
    {
        return gatherTimes.Count;
    }

    void Update()
    {
        GameObject[] eggs = GameObject.FindGameObjectsWithTag(eggTag);
        List<Player> players = Player.getAll();
        for (int i = 0; i < eggs.Length; i++)
        {
            for (int j = 0; j < players.Count; j++)
            {
                if (players[j].gameObject.activeSelf && Vector3.Distance(eggs[i].transform.position, players[j].transform.position) < gatherDistance)
                {
                    // Deactivated at once, so no other hatchery finds it before the Destroy.
                    eggs[i].SetActive(false);
                    Destroy(eggs[i]);
                    gatherTimes.Add(Time.time);
                    GameHandler.instance.increaseCounter(GameHandler.GameCounters.EggsGathered);
                    break;
                }
            }
        }

        while (gatherTimes.Count > 0 && Time.time - gatherTimes[0] >= hatchTime)
        {
            gatherTimes.RemoveAt(0);
            Instantiate(dinoPrefab, transform.position, transform.rotation);
        }
    }
}
