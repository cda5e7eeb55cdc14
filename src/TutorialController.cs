using UnityEngine;

/// <summary>
/// Riding tutorial shown once for each control set-up (automatic or pedal acceleration, with tilt, arrow buttons or swipe
/// steering): the race waits while the player learns to steer both ways (and, on the pedal, to accelerate), then starts.
/// </summary>
public class TutorialController : MonoBehaviour
{
	public static bool tutorialOn;

	// Set once the player has picked the steering in the first race's steering choice.
	public static bool steeringChosen;

	[Header("Hints by steering: 0 tilt, 1 arrows, 2 swipe")]
	public GameObject[] steeringHints;
	public GameObject throttleHint;

	// How far the steering must go to either side to count as a turn.
	public float turnThreshold = 0.5f;

	// Speed (km/h) the player must reach on the pedal.
	public float throttleSpeed = 60f;

	private bool turnedLeft;
	private bool turnedRight;

	/// <summary>True when the tutorial of the current control set-up has not been completed yet (never in daily races).</summary>
	public static bool ShowTutorial()
	{
		return Global.playModeType != Global.PlayModeType.daily_race && PlayerPrefs.GetInt(PrefsKey(), 0) == 0;
	}

	private static string PrefsKey()
	{
		bool auto = PlayerPrefs.GetInt("acceleration", 0) == 0;
		switch (PlayerPrefs.GetInt("steering", 0))
		{
			case 1:
				return auto ? Global.PlayerPrefsName.tutorialAutoButtons : Global.PlayerPrefsName.tutorialNormalButtons;
			case 2:
				return auto ? Global.PlayerPrefsName.tutorialAutoSwipe : Global.PlayerPrefsName.tutorialNormalSwipe;
			default:
				return auto ? Global.PlayerPrefsName.tutorialAutoTilt : Global.PlayerPrefsName.tutorialNormalTilt;
		}
	}

	private static bool PedalAcceleration()
	{
		return PlayerPrefs.GetInt("acceleration", 0) == 1;
	}

	public void StartTutorial()
	{
		tutorialOn = true;
		GameController.instance.gameReady = GameController.instance.GameStarted;
		turnedLeft = false;
		turnedRight = false;

		int steering = PlayerPrefs.GetInt("steering", 0);
		for (int i = 0; i < steeringHints.Length; i++)
		{
			steeringHints[i].SetActive(i == steering);
		}
		if (throttleHint != null)
		{
			throttleHint.SetActive(PedalAcceleration());
		}
	}

	void Update()
	{
		if (!tutorialOn || GameController.instance.isPaused)
		{
			return;
		}

		PlayerCarControl player = GameController.instance.playerObj;
		if (player.turnValue <= -turnThreshold)
		{
			turnedLeft = true;
		}
		else if (player.turnValue >= turnThreshold)
		{
			turnedRight = true;
		}

		bool accelerated = !PedalAcceleration() || player.currentSpeed >= throttleSpeed;
		if (throttleHint != null && accelerated)
		{
			throttleHint.SetActive(false);
		}

		if (turnedLeft && turnedRight && accelerated)
		{
			EndTutorial(true);
		}
	}

	/// <summary>Leaves the tutorial; when completed it is not shown again for these controls and the race starts if it had not yet.</summary>
	public void EndTutorial(bool completed)
	{
		tutorialOn = false;
		foreach (GameObject hint in steeringHints)
		{
			hint.SetActive(false);
		}
		if (throttleHint != null)
		{
			throttleHint.SetActive(false);
		}
		gameObject.SetActive(false);

		if (!completed)
		{
			return;
		}

		PlayerPrefs.SetInt(PrefsKey(), 1);
		if (!GameController.instance.GameStarted)
		{
			GameController.instance.SetStartPosition();
			GameController.instance.StartGame();
		}
	}
}
