/*
 * Destroys this object at Start when another object already has its name. The temporary rename
 * keeps GameObject.Find from matching this object itself.
 */
using UnityEngine;

public class KeepUniqueName : MonoBehaviour
{
    private const string scramble = "ABCASLOKDKnbjWDAS";

	// Use this for initialization
	void Start ()
    {
        string name = base.name;
        base.name = scramble;

        if (GameObject.Find(name) != null)
            Destroy(base.gameObject);
        else base.name = name;
    }
}
