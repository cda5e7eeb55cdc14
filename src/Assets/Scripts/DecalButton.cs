using UnityEngine;

public class DecalButton : LockButton 
{
	public GarageController garage;

	float time = 0f;
	const float maxTime = 0.25f;
	Vector2 lastPos;

	public override void OnTouchUp()
	{

	}

	public override void OnTouchDown(Vector2 touchPosition)
	{
		time = 0f;
		lastPos = touchPosition;
	}

	/// <summary>
	/// The delta since the last drag event goes to the garage. Moving right gives a negative value,
	/// and lastPos keeps each step incremental.
	/// </summary>
	public override void OnTouchDrag(Vector2 touchPosition)
	{
		garage.MoveButtons(lastPos.x - touchPosition.x);
		lastPos = touchPosition;
	}

	void Update()
	{
		time += Time.deltaTime;
	}
}
