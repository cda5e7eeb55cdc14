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
		StageMenu.selectStage -= Refresh;
	}

	private void Refresh()
	{
        if (StageController._CurentStageController == null) return;

		int stageID = StageController._CurentStageController.StageID;
        var typeOfBonus = InGameTSVManager.instance.GetBonusObjectiv(stageID);
        int type13 = InGameTSVManager.instance.GetBonusObjType(typeOfBonus);
		string bonusModeObjectiveDescription = MenuController.GetBonusDescriptModeObjective(type13);
		string objAmount = InGameTSVManager.instance.GetObjAmount(typeOfBonus).ToString();

		description.localizationId = bonusModeObjectiveDescription;

		if (type13 == 0 || type13 == 2)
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
