using System.Collections.Generic;
using UnityEngine;

// Multi-touch twin of TouchManager: every finger goes to the Multitouchable under it (raycast on this object's layer from its Camera).
// A finger keeps its button until it lifts; "moved" tells the button that the finger slid onto it or has been dragged.
public class MultiTouchManager : MonoBehaviour {

	public static MultiTouchManager instance;
	[System.NonSerialized]
	public Camera interfaceCamera;

	[System.NonSerialized]
	public Vector3 leftTop, rightBottom;

	class Finger {
		public Multitouchable button;
		public Vector2 startPosition;
		public bool moved;
	}

	Dictionary<int, Finger> fingers = new Dictionary<int, Finger>();

	private void Awake () {
		instance = this;
		interfaceCamera = GetComponent<Camera> ();
		leftTop = interfaceCamera.ScreenToWorldPoint (Vector3.zero);
		rightBottom = interfaceCamera.ScreenToWorldPoint (new Vector3 (Screen.width, Screen.height, 0));
	}

	void Update () {
		Touch[] touches = Input.touches;
		HashSet<int> down = new HashSet<int> ();

		foreach (Touch touch in touches) {
			Finger finger;
			fingers.TryGetValue (touch.fingerId, out finger);

			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				if (finger != null) {
					Lift (touch.fingerId, finger);
				}
				continue;
			}
			down.Add (touch.fingerId);

			if (touch.phase == TouchPhase.Began || finger == null) {
				if (finger != null) {
					Lift (touch.fingerId, finger);
				}
				finger = new Finger ();
				finger.startPosition = touch.position;
				finger.moved = touch.phase != TouchPhase.Began;
				fingers[touch.fingerId] = finger;
			}
			if (Vector2.Distance (finger.startPosition, touch.position) > Screen.width * 0.02f) {
				finger.moved = true;
			}

			if (finger.button == null) {
				// a new finger, or one that began off every button and now slides over one
				if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved) {
					finger.button = ButtonUnder (touch.position);
					if (finger.button != null) {
						finger.moved |= touch.phase != TouchPhase.Began;
						finger.button.OnTouchDown (touch.position, finger.moved);
					}
				}
			}
			else { // touch held
				finger.button.OnTouchDrag (touch.position);
			}
		}

		// fingers that are gone without an Ended phase
		foreach (int id in new List<int> (fingers.Keys)) {
			if (!down.Contains (id) && fingers.ContainsKey (id)) {
				Lift (id, fingers[id]);
			}
		}
	}

	void Lift (int fingerId, Finger finger) {
		fingers.Remove (fingerId);
		if (finger.button != null) {
			finger.button.OnTouchUp (finger.moved);
		}
	}

	Multitouchable ButtonUnder (Vector2 screenPosition) {
		Ray ray = interfaceCamera.ScreenPointToRay (screenPosition);
		RaycastHit hit;

		if (Physics.Raycast (ray, out hit, 2000, 1 << this.gameObject.layer)) {
			return hit.collider.gameObject.GetComponent<Multitouchable> ();
		}
		return null;
	}
}
