/*
 * Sits on the interface camera as the single-touch dispatcher for Touchable objects, exposed
 * through the static instance set in Awake. When one finger goes down after a frame with no
 * touches, it raycasts on this object's layer and keeps the Touchable it hits. That object gets
 * OnTouchDrag while the single touch lasts and OnTouchUp once no touches remain. Awake also stores
 * the world positions of the screen corners (0,0) and (width,height), and their midpoint.
 */
using UnityEngine;

public class TouchManager : MonoBehaviour {
	
	public static TouchManager instance;
	[System.NonSerialized]
	public Camera interfaceCamera;
	/// <summary>
	/// The Touchable that got OnTouchDown; null while no press is being tracked.
	/// </summary>
	Touchable buttonPressed;

	[System.NonSerialized]
	public Vector3 leftTop, rightBottom, center;

	int lastTouchCount = 0;

	private void Awake () {
		instance = this;
		interfaceCamera = GetComponent<Camera> ();
		leftTop = interfaceCamera.ScreenToWorldPoint (Vector3.zero);
		rightBottom = interfaceCamera.ScreenToWorldPoint (new Vector3 (Screen.width, Screen.height, 0));
		center = new Vector3 ((rightBottom.x+leftTop.x) / 2f, (rightBottom.y+leftTop.y) / 2f, 0f);
	}
	
	void Update () {
		if(Input.touchCount == 1) {
			// A press starts only when the previous frame had no touches, so a finger left behind
			// after a two-finger touch doesn't start one.
			if (buttonPressed == null && lastTouchCount == 0) {
				Ray ray = interfaceCamera.ScreenPointToRay (Input.touches [0].position);
				RaycastHit hit;

				// Only colliders within 2000 units on the manager's own layer are hit.
				if (Physics.Raycast (ray, out hit, 2000, 1 << this.gameObject.layer)) {
					Touchable touchable = hit.collider.gameObject.GetComponent<Touchable> ();

					if (touchable != null) {
						touchable.OnTouchDown(Input.touches[0].position);
						buttonPressed = touchable;
					}
				}
			}
			else if (buttonPressed != null) { // touch moving
				buttonPressed.OnTouchDrag(Input.touches[0].position);
			}
		}
		else if (Input.touchCount == 0 && buttonPressed != null){
			buttonPressed.OnTouchUp();
			buttonPressed = null;
		}

		lastTouchCount = Input.touchCount;
	}
}
