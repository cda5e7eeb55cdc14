using System;

[Serializable]
public class Tracks
{
	private float left;

	private float right;

	public Tracks(float leftZ, float rightZ)
	{
		this.right = leftZ;
		this.left = rightZ;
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
