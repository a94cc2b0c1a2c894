/*
 * Moves this transform smoothly toward a point fixed in the target's local frame and turns it to
 * face the target.
 */
using UnityEngine;

public class SmoothFollowCSharp : MonoBehaviour
{
    public Transform target;
    public float distance = 3.0f;
    public float height = 3.0f;
    public float damping = 5.0f;
    public bool smoothRotation = true;
    public float rotationDamping = 10.0f;
    
    /// <summary>
    /// LateUpdate runs after the target has moved for this frame. Each frame the lerp closes
    /// deltaTime × damping of the remaining gap, about 8% at 60 fps with damping 5. After the
    /// rotation, the X angle is forced to 35 degrees.
    /// </summary>
    void LateUpdate()
    {
        Vector3 wantedPosition = target.TransformPoint(0, height, distance);
        transform.position = Vector3.Lerp (transform.position, wantedPosition, Time.deltaTime * damping);

        if (smoothRotation) {
            Quaternion wantedRotation = Quaternion.LookRotation (target.position - transform.position, target.up);
            transform.rotation = Quaternion.Slerp (transform.rotation, wantedRotation, Time.deltaTime * rotationDamping);
            transform.localEulerAngles = new Vector3 (35f, transform.localEulerAngles.y, transform.localEulerAngles.z);
        } else
            transform.LookAt (target, target.up);
    }
}
