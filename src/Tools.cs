/*
 * Shared helpers: frame-rate-independent damping for positions and rotations, and destroying an
 * object after its CreateOnDestroy components have spawned their objects.
 */
using UnityEngine;

public static class Tools
{
    /// <summary>
    /// smoothing is the fraction of the gap closed per second: t = 1 - (1 - s)^dt. With s = 0.95,
    /// one 1 s step or two 0.5 s steps (t ≈ 0.776 each) both leave 5% of the gap.
    /// </summary>
    public static Vector3 damp(Vector3 source, Vector3 target, float smoothing, float deltatime)
    {
        return Vector3.Lerp(source, target, 1.0f - Mathf.Pow(1.0f - smoothing, deltatime));
    }

    public static Quaternion damp(Quaternion source, Quaternion target, float smoothing, float deltatime)
    {
        return Quaternion.Slerp(source, target, 1.0f - Mathf.Pow(1.0f - smoothing, deltatime));
    }

    /// <summary>
    /// create runs on each component first; Unity then carries out the Destroy at the end of the
    /// frame.
    /// </summary>
    public static void DestroyWithCreates(GameObject obj, bool inChildren = true)
    {
        CreateOnDestroy[] createOnDestroys;
        if (inChildren)
            createOnDestroys = obj.GetComponentsInChildren<CreateOnDestroy>();
        else
            createOnDestroys = obj.GetComponents<CreateOnDestroy>();

        for (int i = 0; i < createOnDestroys.Length; i++)
            createOnDestroys[i].create();

        GameObject.Destroy(obj);
    }
}
