/*
 * Drives the options pane for the steering and acceleration modes, the language label and the
 * sign-in button. The chosen modes are stored as indices into translated label arrays. They load
 * from PlayerPrefs when the pane is enabled and are written back on disable only if either one
 * changed. The menu's RefreshEvent is subscribed while the pane is enabled, so language changes
 * re-run UpdatePane.
 */
using UnityEngine;

public class OptionsController : MonoBehaviour
{
    /// <summary>
    /// Labels are replaced with translations whenever the pane is drawn. The index order of tilt,
    /// buttons and swipe is what gets saved under "steering".
    /// </summary>
    public static string[] steeringMode = new string[] { "tilt", "buttons", "swipe" };
	public TextMesh textSteering;
	public TextMesh textAcceleration;
    public TextMesh textLeaderBoards;
    public TextMesh lang;
    public GameObject colliderLock;
    [SerializeField]
    GameObject signInBtn;
    [SerializeField]
    GameObject blendaFake;
	readonly string[] accelerationMode = new string[]{"auto", "manual"};
	/// <summary>
	/// The start values hold what was loaded, so that OnDisable can tell whether anything changed.
	/// </summary>
	int startSteering = -1;
	int currentSteering = -1;
	int startAcceleration = -1;
	int currentAcceleration = -1;

    void Update()
    {
        // Polled every frame, so the sign-in button hides as soon as login completes.
        signInBtn.SetActive(!GPSManager.instance.IsLoggedIn());
        blendaFake.SetActive(!GPSManager.instance.IsLoggedIn());
    }

	void OnEnable ()
	{
        MenuController.instance.RefreshEvent += Refresh;
		steeringMode[0] = Translations.Get("button_settings_Steer_tilt");
		steeringMode[1] = Translations.Get("button_settings_Steer_buttons");
		steeringMode[2] = Translations.Get("button_settings_Steer_swipe");
		accelerationMode[0] = Translations.Get("button_settings_Acceleration_auto");
		accelerationMode[1] = Translations.Get("button_settings_Acceleration_manual");

        signInBtn.SetActive(!GPSManager.instance.IsLoggedIn());
        blendaFake.SetActive(!GPSManager.instance.IsLoggedIn());

        // The saved values are used directly as array indices. Steering must therefore stay within
        // 0–2 and acceleration within 0–1.
        startSteering = PlayerPrefs.GetInt("steering", 0);
		currentSteering = startSteering;
		startAcceleration = PlayerPrefs.GetInt("acceleration", 0);
		currentAcceleration = startAcceleration;
		UpdatePane();

		lang.gameObject.transform.parent.parent.gameObject.SetActive(false);
	}

	void OnDisable()
	{
        MenuController.instance.RefreshEvent -= Refresh;

		// Both keys are written together, even if only one of them changed.
		if(startSteering != currentSteering || startAcceleration != currentAcceleration)
		{
			PlayerPrefs.SetInt("steering", currentSteering);
			PlayerPrefs.SetInt("acceleration", currentAcceleration);
		}
	}

	void UpdatePane()
	{
		steeringMode[0] = Translations.Get("button_settings_Steer_tilt");
		steeringMode[1] = Translations.Get("button_settings_Steer_buttons");
		steeringMode[2] = Translations.Get("button_settings_Steer_swipe");
		accelerationMode[0] = Translations.Get("button_settings_Acceleration_auto");
		accelerationMode[1] = Translations.Get("button_settings_Acceleration_manual");

		textSteering.text = steeringMode[currentSteering];

        signInBtn.SetActive(!GPSManager.instance.IsLoggedIn());
        blendaFake.SetActive(!GPSManager.instance.IsLoggedIn());

        textAcceleration.text = accelerationMode[currentAcceleration];
		lang.text = LanguageController.GetCurrentLang();

        // The collider lock is hidden 0.1 s after every redraw. This also clears the lock that
        // ToggleLanguage set once Refresh runs.
        Invoke("HideColliderLock", 0.1f);
	}

	void ToggleSteering()
	{
		// The index cycles 0→1→2→0.
		if(++currentSteering > 2)
			currentSteering = 0;

		UpdatePane();
	}

	void ToggleAcceleration()
	{
		// The index alternates between 0 and 1.
		if(++currentAcceleration > 1)
			currentAcceleration = 0;

		UpdatePane();
	}

	void LogToLeaderBoards()
	{
        // A login is requested before the multiplayer leaderboard opens.
        GPSManager.instance.LogIn(false);
        GPSManager.instance.OpenLeaderboards(GPSManager.LeaderboardType.Multiplayer);
	}

	public void ToggleLanguage()
	{
		MenuController.instance.OpenLanguage();
        // The lock stays active until a later UpdatePane schedules HideColliderLock.
        colliderLock.SetActive(true);
	}

    public void Refresh()
    {
        UpdatePane();
    }

    public void HideColliderLock()
    {
        colliderLock.SetActive(false);
    }
}
