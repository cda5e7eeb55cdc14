/*
 * Touch target that reports whether it is being held. isPressed is set on touch down and cleared
 * on touch up, for other code to poll.
 */
using UnityEngine;

public class GameBoolButton : Multitouchable
{
    [System.NonSerialized]
    public bool isPressed;

    public override void OnTouchDown(Vector3 touchPos, bool moved = false)
    {
        isPressed = true;
    }

    public override void OnTouchUp(bool moved = false)
    {
        isPressed = false;
    }
}
