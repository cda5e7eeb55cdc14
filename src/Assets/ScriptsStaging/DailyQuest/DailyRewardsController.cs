/*
 * A horizontal, draggable strip of daily reward tiles, with a progress bar and a countdown to
 * local midnight. Show rebuilds the tiles from DailyQuestsManager's reward list; on a win it
 * completes the current tile, unlocks the next one and may scroll to it. All tile placement goes
 * through UpdatePosition: x = ±margin + offsetx + (i - currentIndex) * 180, where tiles before
 * centerIndex get -margin and tiles after it get +margin. Changing currentIndex therefore scrolls
 * the strip, and changing margin opens or closes a gap around one tile. Coroutines move
 * currentIndex by 0.05 per frame to scroll or snap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DailyRewardsController : MonoBehaviour
{
    DailyQuestSummaryController dailyQuestSummaryController;
    public float hideAnimTime = 1.3f;
    public float margin = 10f;

    public GameObject dailyRewardPrefab;
    public GameObject[] dailyRewardGameObjects;
    public TextMesh timeToEnd;
    public TextMesh progressText;
    public ProgressBarController progressBar;
    public GameObject hidePosition;
    public GameObject[] objectsToHide;

    /// <summary>
    /// A float, so dragging can leave the strip between tiles; a whole value centres a tile.
    /// </summary>
    float currentIndex = 0;
    int indexToAnim;
    static int distanceBetweenGO = 180;
    int centerIndex;
    int offsetx;
    Vector3 oldMouseposition;

    void Update()
    {
        UpdateTime();
    }

    void UpdateTime()
    {
        // Time left until the next local midnight. At 21:15:30 it shows 02:44:30.
        System.DateTime day = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, 0, 0, 0);
        day = day.Add(new System.TimeSpan(24, 0, 0));
        System.TimeSpan timeSpan = day - System.DateTime.Now;
        timeToEnd.text = string.Format("{0:00}:{1:00}:{2:00}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
    }

    void UpdateProgressBar(bool win)
    {
        // These counts are from before this race, so a win adds one. With 2 wins out of 5 and a
        // win now, the text is "3/5" and the bar is at 0.6.
        int all = DailyQuestsManager.GetDailyRacersInDay();
        int wins = DailyQuestsManager.GetDailyRacersWinInDay();

        if (win)
        {
            wins += 1;
        }

        progressText.text = wins + "/" + all;
        progressBar.SetProgress((1f * wins) / (1f * all));
    }

    public void Show(bool win)
    {
        var collider = GetComponent<BoxCollider>();
        // Scales the collider width by UIScalerX.UIRange / 1.333, starting from its current width.
        collider.size = new Vector3(collider.size.x * UIScalerX.UIRange / 1.333f, collider.size.y, collider.size.z);

        gameObject.SetActive(true);
        UpdateProgressBar(win);

        DailyReward[] dailyRewards = DailyQuestsManager.GetDailyRewards();

        // The previous tiles are destroyed before the array is replaced, so each Show starts from
        // a fresh set.
        for (int i = 0; i < dailyRewardGameObjects.Length; i++)
        {
            GameObject.DestroyObject(dailyRewardGameObjects[i]);
        }

        dailyRewardGameObjects = new GameObject[dailyRewards.Length];

        var wins = DailyQuestsManager.GetDailyRacersWinInDay();

        currentIndex = wins;
        centerIndex = wins;

        offsetx = 14;

        // Keeps a neighbour visible on each side: at least 1 (at least 2 when Device.UIRange >
        // 1.9) and at most Length - 2. With 7 rewards, 0 wins gives 1 and 6 wins gives 5.
        if (currentIndex < 1)
        {
            currentIndex = 1;
        }

        if (Device.UIRange > 1.9f && currentIndex < 2)
        {
            currentIndex = 2;
        }

        if (currentIndex > dailyRewardGameObjects.Length - 2)
        {
            currentIndex = dailyRewardGameObjects.Length - 2;
        }
        for (int i = 0; i < dailyRewards.Length; i++)
        {
            float tmpMargin = 0;
            if (i < centerIndex)
                tmpMargin = -margin;
            if (i > centerIndex)
                tmpMargin = margin;

            // For i = 3 with centerIndex = currentIndex = 2 and margin 10, x = 10 + 14 + 180 =
            // 204.
            Vector3 pos = new Vector3(tmpMargin + offsetx + distanceBetweenGO * (i - currentIndex), 15, 0);
            dailyRewardGameObjects[i] = Instantiate(dailyRewardPrefab, Vector3.zero, Quaternion.identity);
            dailyRewardGameObjects[i].transform.parent = transform;
            dailyRewardGameObjects[i].transform.localPosition = pos;
            // Tiles after the win count are locked, tiles before it are completed, and the tile at
            // the win count is neither until Complete runs below.
            dailyRewardGameObjects[i].GetComponent<DailyRewardController>().Init(i, dailyRewards[i], this, (i > wins), (i < wins));
        }

        if (win)
        {
            indexToAnim = wins + 1;
            dailyRewardGameObjects[wins].GetComponent<DailyRewardController>().Complete();

            // After the last reward there is no next tile, so only the completion animation plays.
            if (indexToAnim < dailyRewardGameObjects.Length)
            {
                if (indexToAnim >= 2 && indexToAnim <= dailyRewardGameObjects.Length - 2)
                {
                    Invoke("FocusOnNext", 1.2f);
                }

                dailyRewardGameObjects[indexToAnim].GetComponent<DailyRewardController>().DelayUnlock(indexToAnim >= 2 && indexToAnim < dailyRewardGameObjects.Length - 2);
            }
        }
    }

    public void Hide()
    {
        for (int i = 0; i < dailyRewardGameObjects.Length; i++)
        {
            // Only x changes, so every tile slides horizontally to hidePosition's x and keeps its
            // height.
            var pos = dailyRewardGameObjects[i].transform.position;
            pos.x = hidePosition.transform.position.x;
            iTween.MoveTo(dailyRewardGameObjects[i], pos, hideAnimTime);
        }

        for (int i = 0; i < objectsToHide.Length; i++)
        {
            var pos = objectsToHide[i].transform.position;
            pos.x = hidePosition.transform.position.x;
            iTween.MoveTo(objectsToHide[i], pos, hideAnimTime);
        }
    }

    void FocusOnNext()
    {
        FocusOn(indexToAnim);
    }

    public void FocusOn(int index)
    {
        // Started and stopped by name, so a repeated focus call stops the running scroll before a
        // new one starts.
        StopCoroutine("MoveTo");
        StartCoroutine("MoveTo", index);
    }

    IEnumerator MoveTo(int index)
    {
        // Moves 0.05 per frame, so scrolling from index 1 to 3 takes about 40 frames. The last
        // step snaps to the exact index.
        while (currentIndex - index > 0.06f)
        {
            currentIndex -= 0.05f;
            UpdatePosition();
            yield return null;
        }

        while (currentIndex - index < -0.06f)
        {
            currentIndex += 0.05f;
            UpdatePosition();
            yield return null;
        }

        currentIndex = index;
        UpdatePosition();
    }

    void UpdatePosition()
    {
        for (int i = 0; i < dailyRewardGameObjects.Length; i++)
        {
            float tmpMargin = 0;
            if (i < centerIndex)
                tmpMargin = -margin;
            if (i > centerIndex)
                tmpMargin = margin;
            dailyRewardGameObjects[i].transform.localPosition = new Vector3(tmpMargin + offsetx + (i - currentIndex) * distanceBetweenGO, 15, 0);
        }
    }

    public void OnMouseDown()
    {
        StopCoroutine("SetAtNearest");
        // The drag deltas in OnMouseDrag are measured from this position.
        oldMouseposition = Input.mousePosition;
    }

    public void OnMouseDrag()
    {
        // Moving the pointer 180 pixels to the left advances one tile. The result is clamped to 1
        // through Length - 2, like the start position in Show.
        currentIndex += (oldMouseposition.x - Input.mousePosition.x) / distanceBetweenGO;
        currentIndex = Mathf.Clamp(currentIndex, 1, dailyRewardGameObjects.Length - 2);
        oldMouseposition = Input.mousePosition;
        UpdatePosition();
    }

    public void OnMouseUp()
    {
        StartCoroutine(SetAtNearest());
    }

    public IEnumerator SetAtNearest()
    {
        // Creeps toward the nearest whole index in 0.05 steps, then rounds so a tile ends exactly
        // centred.
        while (currentIndex - Mathf.RoundToInt(Mathf.Clamp(currentIndex, 0, dailyRewardGameObjects.Length - 1)) > 0.06f)
        {
            currentIndex -= 0.05f;
            UpdatePosition();
            yield return null;
        }

        while (currentIndex - Mathf.RoundToInt(Mathf.Clamp(currentIndex, 0, dailyRewardGameObjects.Length - 1)) < -0.06f)
        {
            currentIndex += 0.05f;
            UpdatePosition();
            yield return null;
        }

        currentIndex = Mathf.RoundToInt(currentIndex);
        UpdatePosition();
    }

    /// <summary>
    /// Setting centerIndex first makes the gap open or close around this tile while margin is
    /// animated.
    /// </summary>
    public void MoveRewardByMargines(int index, float targetMargin, float time)
    {
        centerIndex = index;
        StopCoroutine(ChangeMarginC(time, targetMargin));
        StartCoroutine(ChangeMarginC(time, targetMargin));
    }

    void ChangeMargin(float value)
    {
        margin = value;
        UpdatePosition();
    }

    IEnumerator ChangeMarginC(float time, float value)
    {
        float currentTime = 0;
        float prevMargin = margin;

        while (time > currentTime)
        {
            currentTime += Time.deltaTime;
            // Linear interpolation: going from 0 to 10 over 1.5 s, the margin is 5 at 0.75 s. The
            // last frame can overshoot, so the margin is then set to the exact target.
            margin = prevMargin + (currentTime / time) * (value - prevMargin);
            UpdatePosition();
            yield return null;
        }
        margin = value;
        yield return null;
    }
}
