/*
 * Moves the camera along x toward a target with smoothing, keeping its own height and depth. The
 * offset is captured once, when the target is set.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public Transform target;
    public Vector3 offset;
    public float smoothing = 5f;
    // Use this for initialization
    void Start()
    {

    }

    public void SetTarget(Transform t)
    {
        // The offset is the current gap, so the framing at the moment of the call is kept.
        offset = transform.position - t.position;
        target = t;
    }

    void FixedUpdate()
    {
        if (target != null)
        {
            Vector3 TargetCamPos = target.position + offset;
            Vector3 CamPos = transform.position;
            // Only x follows the target.
            TargetCamPos.y = CamPos.y;
            TargetCamPos.z = CamPos.z;
            // Inside FixedUpdate Time.deltaTime is the fixed step, so with smoothing 5 and 0.02 s
            // the camera covers 10% of the remaining gap each step.
            transform.position = Vector3.Lerp(transform.position, TargetCamPos, smoothing * Time.deltaTime);
        }
    }

}
