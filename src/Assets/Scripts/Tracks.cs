/*
 * Holds a pair of z bounds and their midpoint; the constructor takes the right bound first, then
 * the left.
 */
using System;

[Serializable]
public class Tracks
{
	private float left;

	private float right;

	public Tracks(float rightZ, float leftZ)
	{
		this.right = rightZ;
		this.left = leftZ;
	}

	public float GetLeft()
	{
		return this.left;
	}

	public float GetRight()
	{
		return this.right;
	}

	public float GetCenter()
	{
		return (this.left + this.right) / 2f;
	}
}
