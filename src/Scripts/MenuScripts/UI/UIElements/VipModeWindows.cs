/*
 * Builds and runs the settings screen for the custom race mode: four rows of level buttons, plus
 * map and weather choices. The choices are kept in static fields, so they carry over between
 * instances. Start spawns one button per level for each row and then calls Refresh. Buttons report
 * touches through Clicked and Selected, which store the choice and call Refresh. Refresh redraws
 * every button, recomputes both rewards, shows the win reward and tells StageController.Current to
 * update. Refresh indexes the button lists up to the maximum level, so Start has to fill them
 * first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum TypeVipModeWindowsButton
{
	none,
	stageLenght,
	turnnsAmount,
	playerAmount,
	playersDifficulty
}

public enum TypeVipModeWindowsSelect
{
	none,
	map,
	weather
}

public class VipModeWindows : MonoBehaviour {
	/// <summary>
	/// Zero-based level chosen for each row, and the map and weather index; all are static and so
	/// outlive this window.
	/// </summary>
	public static int stageLenghtLvl = 0;
	public static int turnnsAmountLvl;
	public static int playerAmountLvl;
	public static int playersDifficultyLvl;
	public static int mapLvl;
	public static int WeatherLvl;
	/// <summary>
	/// Results of the last Refresh, kept in static fields.
	/// </summary>
	public static int rewardWin;
	public static int rewardLose;

	public TextMesh rewardAmount;

	[Header ("Slots")]
	public Transform stageLenghtTransform;
	public Transform turnnsAmountTransform;
	public Transform playerAmountTransform;
	public Transform playersDifficultyTransform;
	public GameObject prefabItem;

	[Header ("Maps")]
	public VipModeWindowsSelect[] maps;

	[Header ("Weather")]
	public VipModeWindowsSelect[] weather;

	bool init;
	public List<VipModeWindowsButton> stageLenghtButtonList = new List<VipModeWindowsButton>();
	public List<VipModeWindowsButton> turnnsAmountButtonList = new List<VipModeWindowsButton>();
	public List<VipModeWindowsButton> playerAmountButtonList = new List<VipModeWindowsButton>();
	public List<VipModeWindowsButton> splayersDifficultyButtonList = new List<VipModeWindowsButton>();

	public float offsetSlotsButton = 10;
	public float offsetItem = 100;

	void Start () 
	{
		init = true;
		for (int i = 0; i < InGameTSVManager.instance.GetMaxLvlVipMode (); i++) {
			SpawnListElement (stageLenghtTransform, TypeVipModeWindowsButton.stageLenght, i);
			SpawnListElement (turnnsAmountTransform, TypeVipModeWindowsButton.turnnsAmount, i);
			SpawnListElement (playerAmountTransform, TypeVipModeWindowsButton.playerAmount, i);
			SpawnListElement (playersDifficultyTransform, TypeVipModeWindowsButton.playersDifficulty, i);
		}

		Refresh ();
	}

	public void Refresh ()
	{
		int maxLvl = InGameTSVManager.instance.GetMaxLvlVipMode ();

		// With no extra players chosen, the difficulty level falls back to 0.
		if (playerAmountLvl == 0)
			playersDifficultyLvl = 0;

		for (int i = 0; i < maxLvl; i++) {
			// Selected(true) goes to buttons above the chosen level, and VipModeWindowsButton then
			// shows its unselected sprite, so buttons 0 up to the chosen level show the selected
			// sprite.
			stageLenghtButtonList [i].Selected (stageLenghtLvl < i);
			turnnsAmountButtonList [i].Selected (turnnsAmountLvl < i);
			playerAmountButtonList [i].Selected (playerAmountLvl < i);
			splayersDifficultyButtonList [i].Selected (playersDifficultyLvl < i);
		}

		for (int i = 0; i < maps.Count (); i++) {
			// Map and weather show exactly one highlighted entry, the one whose index matches.
			maps [i].Selected (i == mapLvl);
		}

		for (int i = 0; i < weather.Count (); i++) {
			weather [i].Selected (i == WeatherLvl);
		}

		rewardWin = GetRewaredWin ();
		rewardLose = GetRewaredLose();
		rewardAmount.text = rewardWin.ToString ();

		StageController.Current.UpdateStageDataVipMode ();
	}

	/// <summary>
	/// The sum of the four rows' base win values, multiplied by the sum of their multipliers and
	/// truncated to an int; for example, bases 10+10+20+20 = 60 with four multipliers of 0.5 give
	/// 60*2.0 = 120. Map and weather don't change it.
	/// </summary>
	public static int GetRewaredWin()
	{
		float reward = 0;

		reward += InGameTSVManager.instance.GetBaseSoftWinVipMode (stageLenghtLvl);
		reward += InGameTSVManager.instance.GetBaseSoftWinVipMode (turnnsAmountLvl);
		reward += InGameTSVManager.instance.GetBaseSoftWinVipMode (playerAmountLvl);
		reward += InGameTSVManager.instance.GetBaseSoftWinVipMode (playersDifficultyLvl);
		reward *= GetMultiplierSoft ();

		return (int)reward;
	}

	/// <summary>
	/// Same as the win reward, but built from the lose base values.
	/// </summary>
	public static int GetRewaredLose()
	{
		float reward = 0;

		reward += InGameTSVManager.instance.GetBaseSoftLoseVipMode (stageLenghtLvl);
		reward += InGameTSVManager.instance.GetBaseSoftLoseVipMode (turnnsAmountLvl);
		reward += InGameTSVManager.instance.GetBaseSoftLoseVipMode (playerAmountLvl);
		reward += InGameTSVManager.instance.GetBaseSoftLoseVipMode (playersDifficultyLvl);
		reward *= GetMultiplierSoft ();

		return (int)reward;
	}

	public static float GetMultiplierSoft ()
	{
		float mult = 0;

		mult += InGameTSVManager.instance.GetSoftMultiplierVipMode (stageLenghtLvl);
		mult += InGameTSVManager.instance.GetSoftMultiplierVipMode (turnnsAmountLvl);
		mult += InGameTSVManager.instance.GetSoftMultiplierVipMode (playerAmountLvl);
		mult += InGameTSVManager.instance.GetSoftMultiplierVipMode (playersDifficultyLvl);

		return mult;
	}

	/// <summary>
	/// Places the button for one level above the row's anchor and parents it there. Init runs
	/// before SetActive, so the button knows its type and level before it is shown. It is then
	/// added to that row's list at index level, which Refresh depends on.
	/// </summary>
	public void SpawnListElement(Transform pos, TypeVipModeWindowsButton type, int level)
	{
		GameObject slot;

		Vector3 position = pos.position + GetPositionInLevel (level);

		slot = Instantiate (prefabItem, position, Quaternion.identity, pos);

		VipModeWindowsButton tempSlot = slot.GetComponent <VipModeWindowsButton>();
		tempSlot.Init (type, level);
		slot.SetActive (true);
		GetListVipModeWindowsButton (type).Add (tempSlot);
	}

	public void Clicked(TypeVipModeWindowsButton type, int level)
	{
		switch (type) {
		case TypeVipModeWindowsButton.stageLenght:
			stageLenghtLvl = level;
			break;
		case TypeVipModeWindowsButton.turnnsAmount:
			turnnsAmountLvl = level;
			break;
		case TypeVipModeWindowsButton.playerAmount:
			playerAmountLvl = level;
			break;
		case TypeVipModeWindowsButton.playersDifficulty:
			playersDifficultyLvl = level;
			break;
		default:
			break;
		}

		Refresh ();
	}

	public void Selected(TypeVipModeWindowsSelect type, int level)
	{
		if (type == TypeVipModeWindowsSelect.map) {
			mapLvl = level;
		} else if (type == TypeVipModeWindowsSelect.weather) {
			WeatherLvl = level;
		}

		Refresh ();
	}

	/// <summary>
	/// Any other type, including none, falls back to the stage length list.
	/// </summary>
	public List<VipModeWindowsButton> GetListVipModeWindowsButton(TypeVipModeWindowsButton type)
	{
		switch (type) {
		case TypeVipModeWindowsButton.stageLenght:
			return stageLenghtButtonList;
		case TypeVipModeWindowsButton.turnnsAmount:
			return turnnsAmountButtonList;
		case TypeVipModeWindowsButton.playerAmount:
			return playerAmountButtonList;
		case TypeVipModeWindowsButton.playersDifficulty:
			return splayersDifficultyButtonList;
		default:
			return stageLenghtButtonList;
		}
	}

	/// <summary>
	/// With offsetItem 100 and offsetSlotsButton 10, level 3 sits 310 units above the anchor.
	/// </summary>
	public Vector3 GetPositionInLevel (int level)
	{
		float y = level * offsetItem;
		return new Vector3 (0, offsetSlotsButton + y, 0);
	}

	/// <summary>
	/// Marks with a red bar where level 0 sits in each row.
	/// </summary>
	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawCube (stageLenghtTransform.position + new Vector3 (0, offsetSlotsButton, 0), new Vector3 (100, 5, 100));
		Gizmos.DrawCube (turnnsAmountTransform.position + new Vector3 (0, offsetSlotsButton, 0), new Vector3 (100, 5, 100));
		Gizmos.DrawCube (playerAmountTransform.position + new Vector3 (0, offsetSlotsButton, 0), new Vector3 (100, 5, 100));
		Gizmos.DrawCube (playersDifficultyTransform.position + new Vector3 (0, offsetSlotsButton, 0), new Vector3 (100, 5, 100));
	}
}
