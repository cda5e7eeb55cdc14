/*
 * Tappable button that calls a method by name on the control component. On touch down it shrinks
 * to 90% over 0.2 seconds and plays the button sound. On touch up it scales back and invokes the
 * method.
 */
using UnityEngine;

public class GameButton : Multitouchable
{
    public MonoBehaviour control;
    public string methodName;
    private Vector3 originalScale;

    /// <summary>
    /// When true, a touch that moved does neither the press effect nor the call; the restore scale
    /// on touch up still runs.
    /// </summary>
    public bool blockMoved = false;

    private void Awake()
    {
        originalScale = this.gameObject.transform.localScale;
    }

    public override void OnTouchDown(Vector3 touchPosition, bool moved = false)
    {
        if(!blockMoved || (blockMoved && !moved))
        {
            SoundManager.instance.PlayButtonSound();
            // ignoretimescale keeps the animation running while the game's time scale is 0.
            iTween.ScaleTo(this.gameObject, iTween.Hash("scale", originalScale * 0.9f, "time", .2f, "ignoretimescale", true));
        }

    }

    public override void OnTouchUp(bool moved = false)
    {
        iTween.ScaleTo(this.gameObject, iTween.Hash("scale", originalScale, "time", .2f, "ignoretimescale", true));
        if(!blockMoved || (blockMoved && !moved))
        {
            // Invoke with delay 0 runs on the next Invoke check, not inside this call.
            control.Invoke(methodName, 0);
        }
    }
}
