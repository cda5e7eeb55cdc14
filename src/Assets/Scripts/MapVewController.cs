/*
 * Drives a scrolling stage map. On enable it scrolls horizontally to the pin of the current stage
 * and sets the vertical position from an animation curve of the horizontal one. While the user
 * drags, the vertical easing stops; when the drag ends, Update eases the vertical position back
 * onto the curve. ClampVerticalPos limits the vertical range in bands of horizontal position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MapVewController : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{

    [SerializeField]
    ScrollRect _targetScroll;

    [SerializeField]
    AnimationCurve _verticalPosition;

    [SerializeField]
    RectTransform _pinsStartPos;

    [SerializeField]
    RectTransform _pinsEndPos;

    /// <summary>
    /// Pins of these stages scroll to the map start instead of their own position; the next list
    /// sends them to the end.
    /// </summary>
    [SerializeField]
    List<StageController> _pinsToIgnoreAndSetTo0;

    [SerializeField]
    List<StageController> _pinsToIgnoreAndSetTo1;

    /// <summary>
    /// Lerp factor for the vertical easing. It grows by _resetingSpeed per second, and the easing
    /// stops once it passes 1.
    /// </summary>
    private float resetingTime = 0;
    [SerializeField]
    private float _resetingSpeed = 1;
    private bool resetingVerticalPos = true;

    public float horizontalStart
    {
        get
        {
            return _pinsStartPos.position.x;
        }

    }

    public float horizontalEnd
    {
        get
        {
            return _pinsEndPos.position.x;
        }
    }


    public void ClampVerticalPos(Vector2 pos)
    {
        float hPos = _targetScroll.horizontalNormalizedPosition;
        float vPos = _targetScroll.verticalNormalizedPosition;

        // Further right allows higher positions: at hPos 0.5 the vertical position is held between
        // 0 and 0.9, and at 0.95 between 0.3 and 1.
        if (hPos < 0.2f)
        {
            _targetScroll.verticalNormalizedPosition = Mathf.Clamp(vPos, 0, 0.7f);
        }
        else if (hPos < 0.4f)
        {
            _targetScroll.verticalNormalizedPosition = Mathf.Clamp(vPos, 0, 0.8f);
        }
        else if (hPos < 0.6f)
        {
            _targetScroll.verticalNormalizedPosition = Mathf.Clamp(vPos, 0, 0.9f);
        }
        else if (hPos < 0.9f)
        {
            _targetScroll.verticalNormalizedPosition = Mathf.Clamp(vPos, 0.1f, 1);
        }
        else
        {
            _targetScroll.verticalNormalizedPosition = Mathf.Clamp(vPos, 0.3f, 1);
        }
    }

    public void OnBeginDrag(PointerEventData pointerData)
    {
        resetingVerticalPos = false;
    }

    public void OnEndDrag(PointerEventData pointerData)
    {
        resetingVerticalPos = true;
        resetingTime = 0;
    }

    private void OnEnable()
    {
        StartCoroutine(ScrollToSelectedPin());
    }

    IEnumerator ScrollToSelectedPin()
    {
        float horizontalTarget = horizontalStart;

        StageController[] forStars = FindObjectsOfType<StageController>();
        foreach (StageController star in forStars)
        {
            // Only the stage matching s_currentStageID sets the target; if none match, the map
            // stays at the start.
            if (star.StageID != StageController.s_currentStageID)
                continue;
            if (_pinsToIgnoreAndSetTo0.Contains(star))
            {
                horizontalTarget = horizontalStart;
                break;
            }
            else if (_pinsToIgnoreAndSetTo1.Contains(star))
            {
                horizontalTarget = horizontalEnd - 1;
                break;
            }
            else if (star.StageID == StageController.s_currentStageID)
            {
                horizontalTarget = star.transform.position.x;
                break;
            }
        }

        float fromStartToEnd = Mathf.Abs(horizontalEnd - horizontalStart);
        float fromStartToTarget = Mathf.Abs(horizontalTarget - horizontalStart);

        // Distance from the start pin as a fraction of the span: start 0, end 100 and a pin at 25
        // give 0.25.
        float normalizedTargetToEnd = fromStartToTarget / fromStartToEnd;

        _targetScroll.horizontalNormalizedPosition = normalizedTargetToEnd;

        _targetScroll.verticalNormalizedPosition = _verticalPosition.Evaluate(_targetScroll.horizontalNormalizedPosition);
        yield return new WaitForSeconds(0.1f);
    }

    void Update()
    {
        if (resetingVerticalPos)
        {
            resetingTime += Time.deltaTime * _resetingSpeed;
            // Lerps from the current value with a growing factor, so the position closes in on the
            // curve and reaches it once the factor hits 1.
            _targetScroll.verticalNormalizedPosition = Mathf.Lerp(_targetScroll.verticalNormalizedPosition, _verticalPosition.Evaluate(_targetScroll.horizontalNormalizedPosition), resetingTime);

            if (resetingTime > 1)
                resetingVerticalPos = false;
        }
    }

}
