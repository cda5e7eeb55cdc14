using UnityEngine;

/// <summary>
/// Keeps an attached object (the bike's front light flare) at the same distance along the road from a target,
/// whatever the bike body it hangs on does (leaning, one-wheel stand).
/// </summary>
public class XPosChanger : MonoBehaviour {
	public Transform xTarget;

	private float offset;
	private bool hasOffset;

	void LateUpdate() {
		if(xTarget == null)
			return;
		if(!hasOffset) {
			offset = transform.position.x - xTarget.position.x;
			hasOffset = true;
		}
		Vector3 position = transform.position;
		position.x = xTarget.position.x + offset;
		transform.position = position;
	}
}
