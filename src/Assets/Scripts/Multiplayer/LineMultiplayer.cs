/*
 * Moves this object onto the tracked car's position every frame, and does nothing while car is
 * unset.
 */
using UnityEngine;

public class LineMultiplayer : MonoBehaviour {
	[HideInInspector]
	public GameObject	car;
	public GameObject	pin;

	public SpriteRenderer icon;

	Vector3 pos, posPin;

	Vector3 lastPos;

	void OnEnable () {
		
	}

	void Update() {
		if(car != null) gameObject.transform.position = car.transform.position;
	}
}
