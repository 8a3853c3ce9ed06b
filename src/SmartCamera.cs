/*
 * Eases cameraObject toward holdView while the OverviewCamera button is held, and back to
 * defaultView otherwise. Tools.damp keeps the easing independent of frame rate.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

using UnityEngine.UI;



public class SmartCamera : MonoBehaviour
{
    public float dampSpeed = 0.95f;
    public Transform defaultView = null;
    public Transform holdView = null;
    public Transform cameraObject = null;

    /// <summary>
    /// Snaps to the default view first, so play does not open with an ease.
    /// </summary>
    void Start()
    {
        cameraObject.position = defaultView.position;
        cameraObject.rotation = defaultView.rotation;
    }

    void Update()
    {
        Transform target = defaultView;
        if (Input.GetButton("OverviewCamera"))
            target = holdView;

        cameraObject.position = Tools.damp(cameraObject.position, target.position, dampSpeed, Time.deltaTime);
        cameraObject.rotation = Tools.damp(cameraObject.rotation, target.rotation, dampSpeed, Time.deltaTime);
    }
}
