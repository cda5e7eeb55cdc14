/*
 * Popup with three actions, back, race anyway and upgrade. Each closes the popup first. Race
 * anyway starts the stage, and upgrade opens the garage from stage select.
 */
using UnityEngine;

public class GearLockPopup : MonoBehaviour
{

	public StageMenu stageMenu;
	
	public void BackToMenu()
	{
		Hide();
	}

	public void RaceAnyway()
	{
		Hide();
		stageMenu.PlayStage();
	}

	public void Upgrade()
	{
		Hide();
		MenuController.instance.OpenGarageFromStageSelect();
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
