/*
 * Raises the object's y from its start height by goalOffset over raiseTime seconds, shaped by
 * raiseCurve, then holds it at the curve's end value.
 */
using UnityEngine;

public class RaiseSlowly : MonoBehaviour
{
    public float goalOffset = 0.0f;
    public float raiseTime = 10.0f;
    public AnimationCurve raiseCurve = new AnimationCurve();

    private Transform _transform = null;
    private float startY = 0.0f;
    private float goalY = 0.0f;
    private float startTime = 0.0f;

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Vector3 pos = transform.position;
        Vector3 end = pos + Vector3.up * goalOffset;
        Gizmos.DrawSphere(end, 5.0f);
        Gizmos.DrawLine(pos, end);
    }

    void Awake()
    {
        _transform = transform;
        startY = _transform.position.y;
        goalY = startY + goalOffset;
    }

    void Start()
    {
        startTime = Time.time;
    }

    void Update()
    {
        // Clamped so progress stays at 1 after raiseTime. With raiseTime 10, 5 s in evaluates the
        // curve at 0.5.
        float val = Mathf.Clamp01((Time.time - startTime) / raiseTime);
        Vector3 pos = _transform.position;
        pos.y = Mathf.Lerp(startY, goalY, raiseCurve.Evaluate(val));
        _transform.position = pos;
    }
}
