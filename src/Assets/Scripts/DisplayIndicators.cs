/*
 * Fills a dashboard each LateUpdate with the player's speed, distance and gear from
 * GameController. It also lights a run of speed dots in proportion to SpeedRatio. Two context-menu
 * helpers build the dot arc in the editor and then collect it into _SpeedIndicator.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class DisplayIndicators : MonoBehaviour
{
    [SerializeField] private TextMesh _Speed;
    [SerializeField] private TextMesh _Distance;
    [SerializeField] private TextMesh _Gear;
    [SerializeField] private GameObject _FirstDot;
    [SerializeField] private GameObject _LastDot;
    [SerializeField] private int _Count;
    [SerializeField] private Transform _Container;
    [SerializeField] private SpriteRenderer[] _SpeedIndicator;

    private void LateUpdate()
    {
        // The class runs in edit mode, where no GameController exists, so the update is skipped.
        if (GameController.instance == null)
        {
            return;
        }
        
        _Speed.text = GameController.instance.playerObj.currentSpeed.ToString("000");
        // The space is a literal: 12345 shows as "12 345" and 5 as "00 005".
        _Distance.text = GameController.instance.distanceTravelled.ToString("00 000");
        _Gear.text = GameController.instance.playerObj.GetCurrentGear().ToString("0");
        SetSpeed(GameController.instance.playerObj.SpeedRatio);
    }

    private void SetSpeed(float ratio)
    {
        // With _Count 20 and ratio 0.5, index is 10, so dots 0 through 10 are lit; a ratio of 0
        // still lights dot 0.
        var index = Mathf.RoundToInt(ratio * _Count);
        for (int i = 0; i < _SpeedIndicator.Length; i++)
        {
            _SpeedIndicator[i].enabled = i <= index ? true : false;
        }
    }
    
    [ContextMenu("Create Dots")]
    private void CreateDots()
    {
        float distance = _FirstDot.transform.localPosition.x - _LastDot.transform.localPosition.x;
        var step = distance / _Count;
        // Each dot turns by this amount; after _Count dots the rotation has moved from +z to -z of
        // the first dot, giving a symmetric arc.
        var angle = 2 * _FirstDot.transform.localEulerAngles.z / _Count;
        var prevDot = _FirstDot.transform;
        for (int i = 0; i < _Count; i++)
        {
            var newDot = Instantiate(_FirstDot);
            newDot.transform.SetParent(_Container);
            var pos = prevDot.localPosition;
            // Each new dot is placed one step along the previous dot's negative right axis, so the
            // spacing follows the curve.
            pos -= prevDot.right * step;
            newDot.transform.localPosition = pos;
            var ang = prevDot.localEulerAngles;
            ang.z -= angle;
            newDot.transform.localEulerAngles = ang;
            prevDot = newDot.transform;
        }
    }

    [ContextMenu("Fill Array")]
    private void FillArray()
    {
        // Sized for _Count + 2 renderers, so the container may hold at most that many children;
        // they are stored in hierarchy order.
        _SpeedIndicator = new SpriteRenderer[_Count + 2];
        var index = 0;
        foreach (Transform child in _Container)
        {
            _SpeedIndicator[index] = child.GetComponent<SpriteRenderer>();
            index++;
        }
    }
}
