/*
 * Draws one opponent marker on a progress bar and plays a timed crash effect on it. Progress
 * slides the pivot between two end transforms held by a StageDistance. Crash starts a 3.5-second
 * coroutine that shows the crash object and also schedules CrashIEEnd for the same moment as a
 * backup hide; whichever path ends the effect hides the object.
 */
using UnityEngine;
using System.Collections;

public class AIPin : MonoBehaviour
{
    public StageDistance controller;
    public GameObject pivot;
    public GameObject crash;
    public SpriteRenderer avatar;
    public SpriteRenderer pinColor;

    private int layer;

    void OnEnable()
    {
    }

    void OnDisable()
    {
        // Stopping coroutines here means a disabled marker does not resume a half-played crash
        // when enabled again.
        StopAllCoroutines();
    }

    public void SetColor(Color color)
    {
        pinColor.color = color;
    }

    /// <summary>
    /// Mathf.Lerp clamps Progress to 0..1, so 0.5 sets the pivot halfway between _Left and _Right,
    /// and values past 1 stay on _Right.
    /// </summary>
    public void Progress(float Progress)
    {
        float position = Mathf.Lerp(controller._Left.position.x, controller._Right.position.x, Progress);
        pivot.transform.position = new Vector3(position, pivot.transform.position.y, pivot.transform.position.z);
    }

    public void Crash()
    {
        StartCoroutine("CrashIE");
        // Hides the crash object after 3.5 seconds even if the coroutine never finishes.
        Invoke("CrashIEEnd", 3.5f);
    }

    IEnumerator CrashIE()
    {
        float amount = 0;
        float time = 3.5f;

        float t = 0;
        crash.SetActive(true);
        while (t <= time)
        {
            // Shakes by a random rotation scaled by amount on each frame until t passes time.
            crash.transform.localRotation = Quaternion.Euler(Random.insideUnitSphere * amount);
            t += Time.deltaTime;
            yield return null;
        }
        crash.SetActive(false);
        crash.transform.localPosition = new Vector3(0, 0, -1);
        // The coroutine finished normally, so the pending backup hide is no longer needed.
        CancelInvoke("CrashIEEnd");
    }

    void CrashIEEnd()
    {
        crash.SetActive(false);
    }
}
