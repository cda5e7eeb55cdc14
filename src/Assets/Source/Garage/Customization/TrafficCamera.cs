/*
 * Keeps a static handle to the Camera on whichever TrafficCamera was enabled last, so static
 * callers can change or read its far clip plane.
 */
using UnityEngine;

public class TrafficCamera : MonoBehaviour
{
	private static Camera s_Camera;

    private void OnEnable()
	{
		s_Camera = base.GetComponent<Camera>();
	}

	public static void SetFarClipPlane(float distance)
	{
		if (TrafficCamera.s_Camera == null)
		{
			return;
		}
		if (TrafficCamera.s_Camera.farClipPlane == distance)
		{
			return;
		}
		TrafficCamera.s_Camera.farClipPlane = distance;
	}

	public static float GetFarClipPlane()
	{
		if (TrafficCamera.s_Camera == null)
		{
			// Returns 0 until some instance has been enabled.
			return 0f;
		}
		return TrafficCamera.s_Camera.farClipPlane;
	}
}
