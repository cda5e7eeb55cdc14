/*
 * Scales the object's local x by UIRange/designLimit once, in Awake, and then removes this
 * component; with UIRange 2.0, an x scale of 1 becomes about 1.125.
 */
using UnityEngine;

public class UIScalerX : MonoBehaviour {
	public Camera cam;

	public float designLimit = 1.7777f;

	#region Methodes

	private void Awake () {
		AdjustPosition ();
	}

	public void AdjustPosition () {
		Vector3 scale = transform.localScale;

		if (cam == null)
			cam = Camera.main;

		scale.x = transform.localScale.x * (UIRange / designLimit);

		transform.localScale = scale;
		
		Destroy (this);
	}

	#endregion

	#region Properties

	public static float UIRange {
		get { return Device.UIRange; }
	}

	#endregion
}
