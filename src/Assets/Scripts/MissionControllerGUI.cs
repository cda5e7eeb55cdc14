/*
 * Rebuilds the HUD's mission lines on every Show: old lines are destroyed, then each mission gets
 * a clone of the template, stacked downward and registered with its mission so later progress
 * updates reach it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Race HUD panel listing the daily race's missions, one MissionUI line per mission, made from a template line.
/// </summary>
public class MissionControllerGUI : MonoBehaviour
{
    public MissionUI missionTemplate;
    public Sprite[] missionSprites;
    public float lineSpacing = 75f;

    private readonly List<MissionUI> lines = new List<MissionUI>();

    public void Show(List<StageMission> missions)
    {
        foreach (MissionUI line in lines)
        {
            Destroy(line.gameObject);
        }
        lines.Clear();

        for (int i = 0; i < missions.Count; i++)
        {
            StageMission mission = missions[i];
            MissionUI line = Instantiate(missionTemplate);
            line.transform.SetParent(missionTemplate.transform.parent);
            // With lineSpacing 75, the third line (i = 2) sits at y = -150.
            line.transform.localPosition = new Vector3(0f, -lineSpacing * i);
            // The mission type's integer value indexes missionSprites, so the array needs an entry
            // for every type used.
            line.Set(mission.MissionName, mission.Condition, mission.Progress, missionSprites[(int)mission.Type]);
            line.gameObject.SetActive(true);
            mission.RegisterUI(line);
            lines.Add(line);
        }

        gameObject.SetActive(missions.Count > 0);
    }
}
