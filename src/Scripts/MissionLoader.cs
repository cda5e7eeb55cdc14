/*
 * Fills a canvas mission banner for the current stage from the TSV data. It handles a near-miss
 * count or a time objective, or the VIP-mode stage time. Each Init method activates the object
 * only for cases it handles. For any other objective type the object keeps its current active
 * state.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionLoader : MonoBehaviour
{

    public Image icon;

    public LocalizedLabelCanvas title;
    public LocalizedLabelCanvas description;

    public Sprite nearMissy;
    public Sprite time;
    int type;

    /// <summary>
    /// A debugType of -1 means there is no override, so the type comes from the stage's objective
    /// id. Any other value replaces the looked-up type.
    /// </summary>
    public void InitObjective()
    {
        var id = InGameTSVManager.instance.GetObjectiv(StageController.s_currentStageID);

        if (ObjectivesController.debugType == -1)
        {
            type = InGameTSVManager.instance.GetObjectivesType(id);
        }
        else
        {
            type = ObjectivesController.debugType;
        }

        // Types 0 and 4 are independent ifs, not else-ifs. Only one can match, because type holds
        // a single value.
        if (type == 0)
        {
            gameObject.SetActive(true);
            title.localizationId = "near_misses";
            title.Refresh();
            description.text = InGameTSVManager.instance.GetNearMissCount(id).ToString();
            icon.sprite = nearMissy;
        }

        if (type == 4)
        {
            gameObject.SetActive(true);
            title.localizationId = MenuController.GetNameModeObjective(4);
            title.Refresh();
            // The displayed time is the stage's initial time multiplied by a car-specific
            // modifier. The modifier is looked up with the car's extraTime value minus one. For
            // example, an initial time of 60 and a modifier of 1.5 read "90 s".
            description.text = (InGameTSVManager.instance.StageInitTime(StageController.s_currentStageID) * InGameTSVManager.instance.GetExtraTimeMod(GarageController.selectedCarIndex, CarsData.carsInfo[GarageController.selectedCarIndex].extraTime - 1)).ToString() + " s";
            icon.sprite = time;
        }
    }

    public void InitVipMode()
    {
        // The banner is filled only when playerAmountLvl is 0. Otherwise it is left untouched.
        if(VipModeWindows.playerAmountLvl != 0)
            return;

        gameObject.SetActive(true);
        icon.sprite = time;
        title.localizationId = MenuController.GetVipModeTranslation();
        title.Refresh();
        description.text = VipModeController.stageTime.ToString() + " s";
    }
}
