/*
 * Counts each touch-down as a miss click, through the Touchable base.
 */
using UnityEngine;

public class MissClickEvent2 : Touchable
{
    public override void OnTouchDown(Vector2 touchPosition)
    {
        AnalyticsManager.AddMissClick();
    }
}
