using UnityEngine;

/// <summary>
/// Tilt steering: turns the device's sideways tilt (Input.acceleration.x) into a steering input between -1 and 1.
/// </summary>
public class GyroControl : MonoBehaviour {
	public static GyroControl Instance;

	[System.NonSerialized]
	public float currentInput;

	// Tilt (in g) that gives full steering.
	public float fullTilt = 0.5f;

	// Tilt (in g) below which the bike rides straight.
	public float deadZone = 0.05f;

	void Awake() {
		Instance = this;
	}

	void Update() {
		float tilt = Input.acceleration.x;
		if(Mathf.Abs(tilt) < deadZone)
			tilt = 0f;
		currentInput = Mathf.Clamp(tilt / fullTilt, -1f, 1f);
	}
}
