/*
 * Press-and-release button that plays a click sound and shrinks to 90% while held, then returns to
 * the size captured in Awake and calls methodName on control through Unity's Invoke.
 */
using UnityEngine;

public class Button : Touchable
{
    public MonoBehaviour control;
    public string methodName;

    private Vector3 originalScale;

	void Awake()
    {
        // Captured once, so each press scales from the same base and repeated taps do not shrink
        // the button further.
        originalScale = gameObject.transform.localScale;
    }

    public override void OnTouchDown(Vector2 touchPosition)
    {
        SoundManager.instance.PlayButtonSound();

        iTween.ScaleTo(gameObject, iTween.Hash("scale", originalScale * 0.9f, "time", 0.2f));
    }

    public override void OnTouchUp()
    {
        iTween.ScaleTo(gameObject, originalScale, 0.2f);
        control.Invoke(methodName, 0f);
    }
}
