/*
 * Creates one instance of a resource prefab that holds reward graphics on first request, and finds
 * a graphic by GameObject name, ignoring case; GetGraf returns null when no name matches.
 */
using UnityEngine;

public class PlayerLevelRewardGrafMap : MonoBehaviour {
    public GameObject[] rewardGraf;

    static PlayerLevelRewardGrafMap instance;

    public static PlayerLevelRewardGrafMap CreatePlayerLevelRewardGrafMap()
    {
        if (!instance)
        {
            GameObject levelRewardGrafPrefab = Instantiate(Resources.Load("Prefabs/PlayerLevel/PlayerLevelRewardGrafMap")) as GameObject;
            instance = levelRewardGrafPrefab.GetComponent<PlayerLevelRewardGrafMap>();
        }
        return instance;
    }

    public GameObject GetGraf(string grafId) {
        GameObject result = null;
        foreach(var graf in rewardGraf) {
            if(graf.name.Equals(grafId, System.StringComparison.OrdinalIgnoreCase)) {
                result = graf;
                break;
            }
        }
        return result;
    }
}
