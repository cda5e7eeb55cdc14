/*
 * Runs the app's first-launch sequence on a persistent object. Awake sets up the SDKs, quality
 * level and language. Start waits for ad data and initialises the ad manager. Load then fetches
 * the kill-switch config, opens the main menu and may hold on a privacy-policy panel.
 * WaitForInterstitialCache waits for ad initialisation, tries an entry interstitial and destroys
 * the loader. The coroutines run in that order, each step waiting on a flag or singleton set
 * elsewhere, while Update spins the loading wheel the whole time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Facebook.Unity;
using UnityEngine.Purchasing;
using MIVEFEN.Ads;

public class Loader : MonoBehaviour
{
	private ADSSettings settings;
	public bool usesCustomPrefs = false;
	public bool prefsReady = false;

	bool interstitialShowing = false;

	public GameObject wheelObject;
	public GameObject loaderObject;
	public GameObject pp;
	private float speed = 200;

	public float adLoadTimeout = 20f;
	bool entryShowing = false;

	void Awake()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		Fabric.Crashlytics.Crashlytics.Init();

		FB.Init(null, null, null);

		// Keeps the loader alive through the MainMenu scene load in Load, so its coroutines can
		// carry on there.
		DontDestroyOnLoad(gameObject);

		// Graphics pref 0, 1 and 2 select quality levels 0, 2 and 4; any other value leaves the
		// current level.
		switch (PlayerPrefs.GetInt("graphics", 0))
		{
			case 0:
				QualitySettings.SetQualityLevel(0, false);
				break;
			case 1:
				QualitySettings.SetQualityLevel(2, false);
				break;
			case 2:
				QualitySettings.SetQualityLevel(4, false);
				break;
		}

		LanguageController.Init();

		string prefsLang = PlayerPrefs.GetString("lang", string.Empty);

		LocalizationManager.SwitchTo(LanguageController.LangVal(prefsLang != string.Empty ? prefsLang : LanguageController.systemLangShort));
	}

    IEnumerator Start ()
	{
		Global.SetLastActivity();

		// Blocks all later setup until the ad data download flag is raised.
		while(!AdsDataDownloader.dataLoaded)
		{
			yield return null;
		}
		settings = Resources.Load<ADSSettings>("ADSSettings");
		usesCustomPrefs = settings.usesCustomPrefs;
		// Custom prefs are marked ready only once prefsReady is set to true on this component.
		if(usesCustomPrefs)
		{
			AdManager.Instance.SetCustomPrefsMethods(CustomSave, CustomLoad);
			StartCoroutine(MarkPrefsAsReadyWhenReady());
		}
		yield return null;

		AdManager.Instance.Init();
		yield return null;
		yield return null;

		StartCoroutine("Load");
	}

	void CustomSave(string key, string value)
	{
		PlayerPrefs.SetString (key, value);
		PlayerPrefs.Save ();
	}

	string CustomLoad(string key)
	{
		return PlayerPrefs.GetString (key);
	}

	IEnumerator MarkPrefsAsReadyWhenReady()
	{
		while(prefsReady == false)
		{
			yield return null;
		}

		AdManager.Instance.MarkCustomPrefsReady ();
	}

	IEnumerator Load()
	{
		if (Global.KIllSwitchFirstSesion)
		{
			yield return StartCoroutine(KIllSwitch.DownloadConfig());
		}
		else
		{
			KIllSwitch.LoadConfig();
		}
		
		DailyQuestsManager.Init();

		SceneManager.LoadScene("MainMenu");

		while (MenuController.instance == null)
		{
			yield return null;
		}

		MenuController.instance.FindHighestStage();

		// The panel stays up until PPPlay hides it; a stored acceptance or a sessionsCount of
		// exactly 1 skips it.
		if(PlayerPrefs.GetInt("PrivacyPolicy", 0) == 0 && PlayerPrefs.GetInt("sessionsCount") != 1)
		{
			pp.SetActive(true);

			while (pp.activeSelf)
			{
				yield return null;
			}
		}

		// All Done, now wait until interstitial gets cached
		yield return StartCoroutine("WaitForInterstitialCache");
	}

	IEnumerator WaitForInterstitialCache()
	{
		Global.loaderDone = true;
        yield return null;

        AdManager.Instance.MarkSceneLoaded();

		while (!AdManager.Instance.IsInitFinished())
		{
			yield return null;
		}

		yield return StartCoroutine(ShowEntryIfPossible());

		// We are done with loading, kill this object
		Destroy(gameObject);
	}

	IEnumerator ShowEntryIfPossible()
	{
		if(AdManager.Instance.CanShowEntryInterstitial())
		{
			if(AdManager.IsInterstitialReady())
			{
				// Subscribing before the show call catches a dismissal raised during it; a failed
				// show unsubscribes, so the loop below does not wait.
				AdManager.InterstitialDismissedEvent += EntryInterstitialClosed;
				interstitialShowing = AdManager.Instance.TryShowEntryInterstitial();
				if (!interstitialShowing)
					AdManager.InterstitialDismissedEvent -= EntryInterstitialClosed;
			}
		}

		while(interstitialShowing)
		{
			yield return null;
		}
	}

	void EntryInterstitialClosed()
	{
		AdManager.InterstitialDismissedEvent -= EntryInterstitialClosed;
		interstitialShowing = false;
	}

	void EntryClosed()
	{
		AdManager.InterstitialReceivedEvent -= EntryClosed;
		entryShowing = false;
		Destroy(gameObject);
	}

	void Update()
	{
		Vector3 angles = wheelObject.transform.localEulerAngles;
		// Turns the wheel clockwise at 200 degrees per second.
		angles.z -= speed * Time.deltaTime;
		wheelObject.transform.localEulerAngles = angles;
	}

	public void PPPlay()
	{
		PlayerPrefs.SetInt("PrivacyPolicy", 1);

		pp.SetActive(false);

		AnalyticsManager.privacy_sec_session();
	}
}
