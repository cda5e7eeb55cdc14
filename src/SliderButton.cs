/*
 * Touch handler for a slider's button: touch down sets the slider's dragging flag, drags move the
 * button to the touch's world x, and release makes the slider commit the value.
 */
using UnityEngine;

public class SliderButton : Touchable {
	public Slider slider;

	public override void OnTouchDown(Vector2 touchPosition) {
		slider.dragging = true;
	}
	
	public override void OnTouchUp() {	
		slider.SetNewValue();		
	}
	
	public override void OnTouchDrag(Vector2 touchPosition) {
		Vector3 pos = TouchManager.instance.interfaceCamera.ScreenToWorldPoint(touchPosition);
		
		transform.position = new Vector3(pos.x, transform.position.y, transform.position.z);
	}	



}
