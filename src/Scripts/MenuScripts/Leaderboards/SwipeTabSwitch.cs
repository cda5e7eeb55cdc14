/*
 * Turns a mostly horizontal mouse or touch drag over this collider into a leaderboard change:
 * leftward calls NextLeaderboard and rightward calls PreviousLeaderboard.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class SwipeTabSwitch : MonoBehaviour {
	private Vector3 _StartPos;

	private void OnMouseDown() {
		_StartPos = Input.mousePosition;
	}

	private void OnMouseUp() {
		Vector2 diff = Input.mousePosition - _StartPos;

		// The drag must be wider than it is tall and longer than 5% of the screen width; on a
		// 1080-pixel-wide screen that is more than 54 pixels.
		if(Mathf.Abs(diff.x) > Mathf.Abs(diff.y) && Vector2.Distance(Input.mousePosition, _StartPos) > Screen.width * 0.05f) {
			if(diff.x < 0f)
				GPSManager.instance.NextLeaderboard();
			else
				GPSManager.instance.PreviousLeaderboard();
		}	
	}
}
