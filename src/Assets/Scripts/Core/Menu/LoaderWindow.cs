/*
 * Chooses which loading layout to show and sets shader state from the target scene.
 */
using UnityEngine;

public class LoaderWindow : MonoBehaviour {

	public GameObject menu;
	public GameObject gameplay;

	void OnEnable ()
	{
		// Menu covers returns to MainMenu and daily races; gameplay is exactly the other case, so
		// one of the two is always active.
		menu.SetActive(Global.sceneToLoad == "MainMenu" ||
                       (Global.playModeType == Global.PlayModeType.daily_race &&
			            Global.raceMode == Global.RaceTypeEnum.dailyRace));
		gameplay.SetActive(Global.sceneToLoad != "MainMenu" &&
		                   (Global.playModeType != Global.PlayModeType.daily_race ||
		                   Global.raceMode != Global.RaceTypeEnum.dailyRace));
		if (Global.sceneToLoad != "MainMenu")
		{
			ShaderGlobalVariable.instance.Refresh();
		}
		else
		{
			ShaderGlobalVariable.instance.TransparentOff();
		}
	}
}
