/*
 * Each frame, moves targetChild against this object's movement since the last frame, so a child of
 * this object keeps its world position while the parent moves.
 */
using UnityEngine;

public class InverseChildPosition : MonoBehaviour {
	[SerializeField]
	private Transform targetChild;

	private Vector3 lastPos;

	private void Start() {
		lastPos = this.transform.position;
	}

	// Update is called once per frame
	void Update () {
		targetChild.position = targetChild.position + lastPos - this.transform.position;
		lastPos = this.transform.position;
	}
}
