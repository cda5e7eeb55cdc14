/*
 * Calls the method named in methodName on control, through Unity's Invoke, when the touch is
 * released.
 */
using UnityEngine;

public class ActionButton : Touchable
{
    public MonoBehaviour control;
    public string methodName;

    public override void OnTouchUp()
    {
        control.Invoke(methodName, 0f);
    }
}
