/*
 * Toggles the active state of every listed object each totalTime seconds; subtracting totalTime
 * rather than zeroing the timer keeps leftover time, so the rhythm doesn't drift.
 */
using UnityEngine;

public class BlinkController : MonoBehaviour
{
	private void Update()
	{
		this.time += Time.deltaTime;
		if (this.time >= this.totalTime)
		{
			for (int i = 0; i < this.gameObjects.Length; i++)
			{
				this.gameObjects[i].SetActive(!this.gameObjects[i].activeSelf);
			}
			this.time -= this.totalTime;
		}
	}

	public float totalTime;

	public GameObject[] gameObjects;

	private float time;
}
