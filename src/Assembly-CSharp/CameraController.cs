/*
 * Shows the listed cameras one after another: only the first stays active at start, and each
 * switch waits for the Time entry of the newly shown camera. After the last camera it shows the
 * first again and schedules nothing more, so the cycle runs once.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
	private void Start()
	{
		// Nothing is set up or scheduled unless both arrays have the same length.
		if (this.Cameras.Length == this.Time.Length)
		{
			this.RealTime = new float[this.Time.Length];
			float elapsed = 0f;
			for (int i = 0; i < this.Time.Length; i++)
			{
				elapsed += this.Time[i];
				this.RealTime[i] = elapsed;
				if (i > 0)
				{
					this.Cameras[i].gameObject.SetActive(false);
				}
			}
			// RealTime holds running sums, e.g. Time 2, 3, 4 gives 2, 5, 9; only its first entry,
			// equal to Time[0], is used here.
			base.Invoke("SwitchCamera", this.RealTime[0]);
		}
	}

	private void SwitchCamera()
	{
		this.Cameras[this.index].gameObject.SetActive(false);
		this.index++;
		if (this.index == this.Cameras.Length)
		{
			this.index = 0;
			this.Cameras[this.index].gameObject.SetActive(true);
		}
		else
		{
			this.Cameras[this.index].gameObject.SetActive(true);
			if (this.index < this.Cameras.Length)
			{
				base.Invoke("SwitchCamera", this.Time[this.index]);
			}
		}
	}

	public Camera[] Cameras;

	public float[] Time;

	public int index;

	private float[] RealTime;
}
