/*
 * Lets the player cycle steering and acceleration modes and switch lights and horn on the settings
 * pane. Steering and acceleration are kept as indices in memory while the pane is open. On disable
 * they are written to PlayerPrefs and applied to the player car. Lights and horn are written to
 * PlayerPrefs at each toggle. Each enable refills the label arrays with translated text, and
 * UpdatePane indexes those arrays with the current values.
 */
using UnityEngine;

public class GameOptionController : MonoBehaviour 
{

	private string[] steeringMode = new string[]{"tilt", "buttons", "swipe"};
	private string[] accelerationMode= new string[]{"auto","manual"};

	public TextMesh textSteering, textAcceleration, textLight, textHorn, textLang;

	public Color colorOn, colorOff;

	public GameObject colliderLock;

	private int startSteering = -1;
	private int currentSteering = -1;

	private int startAcceleration = -1;
	private int currentAcceleration = -1;

	void OnEnable () 
	{
		steeringMode[0] = Translations.Get("button_settings_Steer_tilt");
		steeringMode[1] = Translations.Get("button_settings_Steer_buttons");
		steeringMode[2] = Translations.Get("button_settings_Steer_swipe");

		accelerationMode[0] = Translations.Get("button_settings_Acceleration_auto");
		accelerationMode[1] = Translations.Get("button_settings_Acceleration_manual");

		// Index 0 means tilt steering and 0 means automatic acceleration, as OnDisable reads them.
		// Stored values must stay within 0–2 and 0–1, because UpdatePane uses them as array
		// indices.
		startSteering = PlayerPrefs.GetInt("steering", 0);
		currentSteering = startSteering;

		startAcceleration = PlayerPrefs.GetInt("acceleration", 0);
		currentAcceleration = startAcceleration;

		UpdatePane();
	}

	void OnDisable () 
	{
		// Comparing against the snapshot taken in OnEnable means closing the pane unchanged skips
		// the save, the reapply to the car and the tutorial restart.
		if(this.startSteering != this.currentSteering || this.startAcceleration != this.currentAcceleration)
		{
			PlayerPrefs.SetInt("steering", this.currentSteering);
			PlayerPrefs.SetInt("acceleration", this.currentAcceleration);

			GameController.instance.playerObj.autoAcceleration = this.currentAcceleration == 0;
			GameController.instance.playerObj.tiltSteering = this.currentSteering == 0;

			if(TutorialController.ShowTutorial())
			{
				GameController.instance.playerObj.currentSpeed = 21f;
				GameInterface.instance.tutorialController.gameObject.SetActive(true);
				GameInterface.instance.tutorialController.StartTutorial();
			}
		}
	}

	private void UpdatePane()
	{
		this.textSteering.text = steeringMode[this.currentSteering];
		this.textAcceleration.text = accelerationMode[this.currentAcceleration];
		this.textLang.text = LanguageController.GetCurrentLang();
		// Releases the input lock a tenth of a second after each redraw.
		this.Invoke("HideColliderLock",0.1f);
	}

	private void ToggleSteering()
	{
		// Wraps past the last mode, so swipe (2) becomes tilt (0).
		this.currentSteering += 1;
		if(this.currentSteering > 2)
		{
			this.currentSteering = 0;
		}

		UpdatePane();
	}

	private void ToggleAcceleration()
	{
		this.currentAcceleration += 1;
		if(this.currentAcceleration > 1)
		{
			this.currentAcceleration = 0;
		}

		UpdatePane();
	}

	private void ToggleLights()
	{
		// The pref defaults to 1, shown as ON. Each call flips between 0 and 1, and any other
		// stored value is left unchanged.
		if(PlayerPrefs.GetInt("lights", 1) == 0)
		{
			PlayerPrefs.SetInt("lights", 1);
			this.textLight.text = "ON";
			this.textLight.color = this.colorOn;
		}
		else if(PlayerPrefs.GetInt("lights", 1) == 1)
		{
			PlayerPrefs.SetInt("lights", 0);
			this.textLight.text = "OFF";
			this.textLight.color = this.colorOff;
		}
	}

	private void ToggleHorn()
	{
		if(PlayerPrefs.GetInt("horn", 1) == 0)
		{
			PlayerPrefs.SetInt("horn", 1);
			this.textHorn.text = "ON";
			this.textHorn.color = this.colorOn;
		}
		else if(PlayerPrefs.GetInt("horn", 1) == 1)
		{
			PlayerPrefs.SetInt("horn", 0);
			this.textHorn.text = "OFF";
			this.textHorn.color = this.colorOff;
		}
	}

	public void ToggleLanguage()
	{
		GameInterface.instance.languagePopup.SetActive(true);
		this.colliderLock.SetActive(true);
	}

	public void HideColliderLock()
	{
		this.colliderLock.SetActive(false);
	}
}
