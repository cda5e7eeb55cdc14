/*
 * Slides a UI panel by tweening its RectTransform pivot between a shown and a hidden value with
 * iTween, which moves the panel relative to its anchor. Awake snaps it to its start state, and
 * Slide animates, with iTween calling MovePivot on each update.
 */
using UnityEngine;

/// <summary>
/// Use this script to slide a panel by changing its pivot.
/// </summary>
public class SlidingPanelByPivot : MonoBehaviour
{

    [SerializeField]
        private Vector2 _pivotWhenShown;

    [SerializeField]
        private Vector2 _pivotWhenHidden;

    [SerializeField]
        private iTween.EaseType _easeType;

    [SerializeField]
        private bool _shownAtStart;

    [SerializeField]
        private float _animationTime = 1;

    private RectTransform _myTransform;

    /// <summary>
    /// Write-only. It fetches the RectTransform on first use, so it works however early it is set.
    /// </summary>
    public Vector2 _pivot
    {
        set
        {
            if (!_myTransform)
                _myTransform = GetComponent<RectTransform>();

            _myTransform.pivot = value;
        }
    }

    void Awake()
    {
        if (_shownAtStart) Slide(true, true);
        else
            Slide(false, true);
    }
    public void Slide(bool show, bool instant = false)
    {
        // Stops any running tween first so two slides never fight over the pivot.
        iTween.Stop(gameObject);
        Vector2 target = show ? _pivotWhenShown : _pivotWhenHidden;
        if (instant)
        {
            _pivot = target;
            return;
        }

        // Reads _myTransform directly, which is safe because Awake's instant Slide already cached
        // it through the _pivot setter.
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", _myTransform.pivot,
            "to", target,
            "time", _animationTime,
            "onupdatetarget", gameObject,
            "onupdate", "MovePivot",
            "easetype", _easeType
        ));
    }

    /// <summary>
    /// iTween calls this by name with each interpolated Vector2.
    /// </summary>
    void MovePivot(Vector2 inBetweenPos)
    {
        _pivot = inBetweenPos;
    }
}
