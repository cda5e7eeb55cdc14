/*
 * Base class for objects that TouchManager forwards single touches to: a touch down plays the
 * button sound, while touch up and drag do nothing unless overridden.
 */
using UnityEngine;

public class Touchable :	MonoBehaviour {
	public virtual void OnTouchDown(Vector2 touchPosition) {
		SoundManager.instance.PlayButtonSound();
	}
	public virtual void OnTouchUp() {}
	public virtual void OnTouchDrag(Vector2 touchPosition) {}
}
