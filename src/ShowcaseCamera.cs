/*
 * Orbits this transform around target. Rotate adds the drag delta, times the degrees-per-pixel
 * factor, to yaw and to a pitch clamped between the limits. It then aims the camera and places it
 * distance back along its view direction, so it keeps looking at the target. The first call reads
 * the starting yaw, pitch and distance from the current pose, so the camera must be placed before
 * the first call.
 */
using UnityEngine;

// Garage showcase: the camera circles the bike on show. CarRotate turns it by the drag (pixels) or by its slow auto-rotation.
public class ShowcaseCamera : MonoBehaviour
{
    public Transform target;

    [SerializeField]
    private float _DegreesPerPixel = 0.3f;

    [SerializeField]
    private float _MinPitch = 0f;

    [SerializeField]
    private float _MaxPitch = 45f;

    private float yaw;
    private float pitch;
    private float distance;
    private bool initialized;

    private void Init()
    {
        Vector3 angles = transform.eulerAngles;
        yaw = angles.y;
        // eulerAngles gives 0 to 360, so a tilt of 350 becomes -10 before it is compared with the
        // pitch limits.
        pitch = angles.x > 180f ? angles.x - 360f : angles.x;
        distance = target != null ? Vector3.Distance(transform.position, target.position) : 0f;
        initialized = true;
    }

    public void Rotate(Vector2 delta)
    {
        if (!initialized)
        {
            Init();
        }

        yaw += delta.x * _DegreesPerPixel;
        pitch = Mathf.Clamp(pitch - delta.y * _DegreesPerPixel, _MinPitch, _MaxPitch);

        Quaternion rotation = Quaternion.Euler(pitch, yaw, 0f);
        transform.rotation = rotation;
        if (target != null)
        {
            transform.position = target.position - rotation * Vector3.forward * distance;
        }
    }
}
