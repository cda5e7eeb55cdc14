/*
 * Scales the fill's width and x position linearly with progress, without clamping; e.g. 0.5 with
 * maxSizeByX 4 and maxPosByX 2 gives scale 2 at x 1.
 */
using UnityEngine;

public class ProgressBarController : MonoBehaviour
{
	public GameObject fill;

	public float maxPosByX;

	public float maxSizeByX;

	public void SetProgress(float progress)
	{
		Vector3 localScale = fill.transform.localScale;
		localScale.x = maxSizeByX * progress;
		fill.transform.localScale = localScale;
		Vector3 localPosition = fill.transform.localPosition;
		localPosition.x = maxPosByX * progress;
		fill.transform.localPosition = localPosition;
	}
}
