using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Counts the daily race's missions during the race: near misses, distance on one wheel and distance on the wrong way,
/// and shows their progress on the race HUD.
/// </summary>
public class MissionController : MonoBehaviour
{
    // Objective types compared with ObjectivesController.type.
    public static class MissionType
    {
        // Elimination: the last rider is out each time the clock runs down.
        public const int man_bytes_dog = 5;
    }

    private List<StageMission> missions = new List<StageMission>();

    private int overtakes;
    private float oneWheelDistance;
    private float lastDistance;

    public void Init(IEnumerable<StageMission> missionBases)
    {
        // Init rebuilds the list, so missions from an earlier race never carry over; only missions
        // whose IsAvailable is true are counted.
        missions = new List<StageMission>();
        foreach (StageMission mission in missionBases)
        {
            if (mission.IsAvailable)
            {
                missions.Add(mission);
            }
        }

        // The counters start again from zero for each race.
        overtakes = 0;
        oneWheelDistance = 0;
        lastDistance = 0;

        GameInterface.instance.missionControllerGUI.Show(missions);
    }

    public void OnOverTake()
    {
        overtakes++;
        SetProgress(global::MissionType.OVERTAKE, overtakes);
    }

    // Called each frame the player rides on one wheel, before OnDistanceTravelled_WRONG_WAY.
    public void OnDistanceTravelled_ONE_WHEEL()
    {
        // This adds only the distance gained since the last frame. lastDistance is updated in
        // OnDistanceTravelled_WRONG_WAY, so this must run before it. For example, 120 then 123.5
        // adds 3.5. A negative step adds nothing.
        oneWheelDistance += Mathf.Max(0f, GameController.instance.distanceTravelled - lastDistance);
        SetProgress(global::MissionType.ONE_WHEEL, oneWheelDistance);
    }

    // Called every frame of the race.
    public void OnDistanceTravelled_WRONG_WAY()
    {
        lastDistance = GameController.instance.distanceTravelled;
        SetProgress(global::MissionType.WRONG_WAY, GameController.instance.wrongWayDistance);
    }

    private void SetProgress(global::MissionType type, float progress)
    {
        foreach (StageMission mission in missions)
        {
            if (mission.Type == type)
            {
                // Progress is stored as a whole number, so a float distance is rounded to the
                // nearest integer.
                mission.Progress = Mathf.RoundToInt(progress);
                // A mission with no registered line still has its Progress updated.
                if (mission.UI != null)
                {
                    mission.UI.SetProgess(mission.Progress, mission.Condition);
                }
            }
        }
    }
}
