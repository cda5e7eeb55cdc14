/*
 * Drag handle for a Slider. Touch down marks the slider as dragging, and drags move the handle to
 * the touch's world x through the interface camera. Release calls SetNewValue to commit.
 */
using UnityEngine;

public class GameSliderButton : Multitouchable
{
    public Slider slider;

    public override void OnTouchDown(Vector3 position, bool moved = false)
    {
        slider.dragging = true;
    }

    public override void OnTouchUp(bool moved = false)
    {
        slider.SetNewValue();
    }

    public override void OnTouchDrag(Vector3 touchPosition)
    {
        Vector3 worldTouchPos = MultiTouchManager.instance.interfaceCamera.ScreenToWorldPoint(touchPosition);
        // Keeps y and z, so the handle moves only horizontally; no limit is applied here.
        transform.position = new Vector3(worldTouchPos.x, transform.position.y, transform.position.z);
    }
}
