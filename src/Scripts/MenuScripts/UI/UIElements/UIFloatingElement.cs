/*
 * Moves a UI element sideways once, in Awake, to suit Device.UIRange, and then removes this
 * component. Relative mode shifts x by side*(UIRange - designLimit)*orthographicSize, where side
 * is -1 for left and 1 for right; with UIRange 2.0, designLimit 1.7777, the right side and size 5,
 * that is about +1.11. Proportional mode scales x by UIRange/designLimit.
 */
using UnityEngine;

public class UIFloatingElement : MonoBehaviour {
	public Camera cam;

	public UIFloatSide side;
	public UIFloatType type;

	public float designLimit = 1.7777f;

	public enum UIFloatSide{ Left,Right };
	public enum UIFloatType { Relative, Proportional };

	#region Methodes

	private void Awake () {
		AdjustPosition ();
	}

	public void AdjustPosition () {
		Vector3 pos = transform.localPosition;

		if (cam == null)
			cam = Camera.main;
		
		if (type == UIFloatType.Relative) {
			float sideMultip = ((side == UIFloatSide.Left) ? (-1) : 1);
			float deltaMulip = UIRange * sideMultip;

			pos.x = transform.localPosition.x + ((-designLimit * sideMultip) + deltaMulip) * cam.orthographicSize;
		} else {
			pos.x = transform.localPosition.x / designLimit * UIRange;
		}			
		
		transform.localPosition = pos;
		
		// Only the component is destroyed, so later changes to the range don't reposition the
		// element unless AdjustPosition is run again on a new component.
		Destroy (this);
	}

	#endregion

	#region Properties

	float UIRange {
		get { return Device.UIRange; }
	}

	#endregion
}
