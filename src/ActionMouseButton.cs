/*
 * Calls the method named in methodName on control, through Unity's Invoke, on Unity's mouse-down
 * callback over this object's collider.
 */
using UnityEngine;

public class ActionMouseButton : Touchable
{
    public MonoBehaviour control;
    public string methodName;

    void OnMouseDown()
    {
        control.Invoke(methodName, 0f);
    }
}
