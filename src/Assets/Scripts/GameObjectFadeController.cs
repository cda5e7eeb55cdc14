/*
 * Like GameObjectController, but it fades instead of toggling. All objects fade to alpha 0 at
 * Start. At each scheduled time the previous object fades out while the next fades in, each over
 * one second.
 */
using UnityEngine;

public class GameObjectFadeController : MonoBehaviour
{
    public GameObjectWithTime[] GameObjectWithTime;

    private int index;

    void Start()
    {
        for (int i = 0; i < GameObjectWithTime.Length; i++)
        {
            iTween.FadeTo(GameObjectWithTime[i].gameObject, iTween.Hash("alpha", 0f, "time", 1f));
        }

        for (int i = 0; i < GameObjectWithTime.Length; i++)
        {
            Invoke("SwitchCamera", GameObjectWithTime[i].time);
        }
    }

    void SwitchCamera()
    {
        if (index > 0)
        {
            iTween.FadeTo(GameObjectWithTime[index - 1].gameObject, iTween.Hash("alpha", 0f, "time", 1f));
        }
        // Entries advance in array order regardless of which scheduled time triggered the call.
        iTween.FadeTo(GameObjectWithTime[index].gameObject, iTween.Hash("alpha", 1f, "time", 1f));

        index++;
    }
}
