using UnityEngine;

/// <summary>
/// Puts a copy of the prefab (a splash) at this object's position and rotation.
/// </summary>
public class CreateOnPosition : MonoBehaviour
{
    public GameObject prefab = null;

    public void create()
    {
        Instantiate(prefab, transform.position, transform.rotation);
    }
}
