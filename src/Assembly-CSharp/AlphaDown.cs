/*
 * Fades this renderer's material alpha by two per second, so an opaque material becomes invisible
 * in half a second and then stays clamped at zero.
 */
using UnityEngine;

public class AlphaDown : MonoBehaviour
{
	private void Start()
	{
		this.material = base.GetComponent<Renderer>().material;
	}

	private void Update()
	{
		Color color = this.material.color;
		color.a -= Time.deltaTime * 2f;
		if (color.a < 0f)
		{
			color.a = 0f;
		}
		this.material.color = color;
	}

	private Material material;
}
