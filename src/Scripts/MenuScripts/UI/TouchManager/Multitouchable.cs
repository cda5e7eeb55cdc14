/*
 * Empty overridable touch-down, touch-up and drag hooks for MonoBehaviour subclasses.
 */
using UnityEngine;

public class Multitouchable :	MonoBehaviour {
	public virtual void OnTouchDown(Vector3 touchPos, bool moved = false) {}
	public virtual void OnTouchUp(bool moved = false) {}
	public virtual void OnTouchDrag(Vector3 touchPos) {}
}
