/*
 * Swings the object along x between startX - xDelta and startX + xDelta at xDelta / timeToMax
 * units per second, keeping y and z at their start values.
 */
using UnityEngine;

public class MoveObject : MonoBehaviour 
{
	public float xDelta;
	public float timeToMax;

	Vector3 startPosition;

	float time;

	bool goRight = true;


	void Start()
	{
		startPosition = gameObject.transform.position;
	}

	void Update()
	{
		time += Time.deltaTime;
		
		if(goRight)
		{
			// Example: xDelta 2 and timeToMax 1 give 2 units/s, so the first leg to +2 takes 1 s
			// and each full sweep after that takes 2 s. Any overshoot is snapped to the end point.
			float newPos = gameObject.transform.position.x + xDelta / timeToMax * Time.deltaTime;
			if(newPos >= (startPosition.x + xDelta))
			{
				time = 0;
				goRight = !goRight;
				gameObject.transform.position = new Vector3(startPosition.x + xDelta, startPosition.y, startPosition.z);

			}
			else
			{
			gameObject.transform.position = new Vector3(newPos, startPosition.y, startPosition.z);
			}
		}

		else
		{
			float newPos = gameObject.transform.position.x - xDelta / timeToMax * Time.deltaTime;

			if(newPos <= (startPosition.x - xDelta))
			{
				time = 0;
				goRight = !goRight;
				gameObject	.transform.position = new Vector3(startPosition.x - xDelta, startPosition.y, startPosition.z);

			}
			else
			{
				gameObject.transform.position = new Vector3(newPos, startPosition.y, startPosition.z);

			}


		}
	}
}
