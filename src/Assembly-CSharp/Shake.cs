using UnityEngine;

/// <summary>
/// One crash shake of the camera: random offsets that die down over the duration, then the component removes itself.
/// </summary>
public class Shake : MonoBehaviour
{
	public float duration = 0.6f;

	private float magnitude;
	private float timeLeft;
	private Vector3 offset;

	public void StartShake(float magnitude)
	{
		this.magnitude = magnitude;
		this.timeLeft = this.duration;
	}

	private void LateUpdate()
	{
		base.transform.localPosition -= this.offset;
		this.offset = Vector3.zero;
		if (this.timeLeft <= 0f)
		{
			Object.Destroy(this);
			return;
		}
		this.timeLeft -= Time.deltaTime;
		this.offset = Random.insideUnitSphere * (this.magnitude * Mathf.Max(this.timeLeft, 0f) / this.duration);
		base.transform.localPosition += this.offset;
	}
}
