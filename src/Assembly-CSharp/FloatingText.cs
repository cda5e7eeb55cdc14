/*
 * Floating label that rises at speed units per second, hides while the game is paused, fades over
 * the second half of its life and destroys itself when its time runs out. Start applies the color
 * once, so SetColor only takes effect if called before Start.
 */
using System;
using UnityEngine;

public class FloatingText : MonoBehaviour
{
	private void Start()
	{
		this.time = this.timeLife;
		this.renderers = base.GetComponentsInChildren<Renderer>();
		foreach (Renderer renderer in this.renderers)
		{
			renderer.material.color = this._Color;
		}
	}

	public void SetColor(Color color)
	{
		this._Color = color;
	}

	private void Update()
	{
		for (int i = 0; i < this.renderers.Length; i++)
		{
			this.renderers[i].enabled = !GameController.instance.isPaused;
		}
		base.transform.position = new Vector3(base.transform.position.x, base.transform.position.y + this.speed * Time.deltaTime, base.transform.position.z);
		this.time -= Time.deltaTime;
		if (this.time <= 0f)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		// With timeLife 2, fading starts at 1 second left with alpha 1 × 2 / 2 = 1, reaches 0.5 at
		// half a second left, and reaches 0 at the end.
		if (this.time <= this.timeLife / 2f)
		{
			for (int i = 0; i < this.renderers.Length; i++)
			{
				Color color = this.renderers[i].material.color;
				color.a = this.time / this.timeLife * 2f;
				this.renderers[i].material.color = color;
			}
		}
	}

	public float speed;

	public float timeLife;

	public TextMesh textMesh;

	private float time;

	private Renderer[] renderers;

	private Color _Color = Color.white;
}
