/*
 * Fills a localized label with the bonus objective of the selected stage. It refreshes on enable
 * and again on every StageMenu.selectStage event while the bar is enabled.
 */
using UnityEngine;

public class StoreModeBar : MonoBehaviour
{
	public LocalizedLabelCanvas description;

    private void OnEnable()
	{
		Refresh();
		StageMenu.selectStage += Refresh;
	}

	private void OnDisable()
	{
		// Unsubscribing keeps a disabled bar from being refreshed.
		StageMenu.selectStage -= Refresh;
	}

	private void Refresh()
	{
        if (StageController._CurentStageController == null) return;

		int stageID = StageController._CurentStageController.StageID;
        var bonusObjectiveID = InGameTSVManager.instance.GetBonusObjectiv(stageID);
        int bonusObjType = InGameTSVManager.instance.GetBonusObjType(bonusObjectiveID);
		string bonusModeObjectiveDescription = MenuController.GetBonusDescriptModeObjective(bonusObjType);
		string objAmount = InGameTSVManager.instance.GetObjAmount(bonusObjectiveID).ToString();

		description.localizationId = bonusModeObjectiveDescription;

		// Only bonus types 0 and 2 pass the objective amount into the text. All other types pass
		// no parameters.
		if (bonusObjType == 0 || bonusObjType == 2)
		{
			description.localizationParams = new string[]
			{
				objAmount
			};
		}
		else
		{
			description.localizationParams = new string[0];
		}

		description.Refresh();
	}
}
