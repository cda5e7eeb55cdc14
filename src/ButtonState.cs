/*
 * When enabled, tints the sprite with _InactiveColor if the current play mode equals
 * _DeactivateInMode, otherwise with _ActiveColor. It checks only on enable, so a mode change while
 * visible has no effect until it is enabled again.
 */
using UnityEngine;

public class ButtonState : MonoBehaviour
{
    [SerializeField]
    private Color _ActiveColor;
    [SerializeField]
    private Color _InactiveColor;
    [SerializeField]
    private Global.PlayModeType _DeactivateInMode;

    [SerializeField]
    private SpriteRenderer _SR;

    void OnEnable()
    {
        _SR.color = (Global.playModeType == _DeactivateInMode) ? _InactiveColor : _ActiveColor;
    }
}
