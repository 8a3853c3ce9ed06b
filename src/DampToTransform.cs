/*
 * Each frame, eases this object's position and rotation, each optionally, toward targetTransform
 * through Tools.damp with dampning and frame time; in local mode the target position is first
 * converted into the parent's space.
 */
using UnityEngine;

public class DampToTransform : MonoBehaviour {
	public float dampning = 0.95f;
	public Transform targetTransform = null;
	public bool setLocalSpace = false;
	public bool position = true;
	public bool rotation = true;

	Transform _transform = null;

	// Use this for initialization
	void Start () {
		_transform = transform;
	}
	
	// Update is called once per frame
	void Update () {
		// Local mode applies only to position; rotation is always damped in world space.
		if (setLocalSpace && position)
			_transform.localPosition = Tools.damp(_transform.localPosition,_transform.parent != null ? _transform.parent.InverseTransformPoint(targetTransform.position):targetTransform.position, dampning, Time.deltaTime);
		else if (position)
			_transform.position = Tools.damp(_transform.position,targetTransform.position, dampning, Time.deltaTime);
		if (rotation)
			_transform.rotation = Tools.damp(_transform.rotation,targetTransform.rotation, dampning, Time.deltaTime);
	}
}
