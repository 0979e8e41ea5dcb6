/*
 * Eases a camera toward the static target plus an offset in LateUpdate, after other scripts have
 * moved.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{

    public static Transform target;
    public Vector3 offset;
    public float smoothSpeed = 0.125f;

    private void LateUpdate()
    {
        if (target != null)
        {
            Vector3 desiredPosition = target.position + offset;
            // Each frame closes smoothSpeed of the gap, an eighth by default, so the ease depends
            // on frame rate.
            Vector3 smoothedPosition = Vector3.Lerp(transform.position, desiredPosition, smoothSpeed);
            transform.position = smoothedPosition;
        }


    }
}
