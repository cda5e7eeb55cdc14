/*
 * Counts each touch-down on this object as a miss click.
 */
using UnityEngine;

public class MissClickEvent : Multitouchable
{
    public override void OnTouchDown(Vector3 touchPos, bool moved = false)
    {
        AnalyticsManager.AddMissClick();
    }
}
