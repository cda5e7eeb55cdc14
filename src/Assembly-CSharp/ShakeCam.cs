using UnityEngine;

/// <summary>
/// Speed shake of the camera holder: each frame offsets its local position and rotation by a random amount within the ranges.
/// </summary>
public class ShakeCam : MonoBehaviour
{
	public enum NoiseType
	{
		None,
		Dual
	}

	public NoiseType type;
	public Vector3 rotationShakeRange;
	public Vector3 positionShakeRange;

	private Vector3 restPosition;
	private Vector3 restRotation;

	private void Start()
	{
		this.restPosition = base.transform.localPosition;
		this.restRotation = base.transform.localEulerAngles;
	}

	private void LateUpdate()
	{
		if (this.type == ShakeCam.NoiseType.None)
		{
			base.transform.localPosition = this.restPosition;
			base.transform.localEulerAngles = this.restRotation;
			return;
		}
		base.transform.localPosition = this.restPosition + Vector3.Scale(Random.insideUnitSphere, this.positionShakeRange);
		base.transform.localEulerAngles = this.restRotation + Vector3.Scale(Random.insideUnitSphere, this.rotationShakeRange);
	}
}
