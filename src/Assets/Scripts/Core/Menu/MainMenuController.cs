/*
 * Handles main menu buttons for leaderboards, achievements and a one-time social-link reward, and
 * picks which tutorial to offer when the menu opens. When the player is not signed in, a button
 * starts a login and sets a flag that Update watches, opening the requested screen as soon as
 * login succeeds. The social reward is paid on the next resume after the link was opened.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuController : MonoBehaviour
{
	public GameObject twitterButton;
    bool showLeaderBoards;
	bool showAchievments;

	bool twitterShowed;
	void Start ()
	{
		// A stored twitter flag of 1 means the reward was already paid, so the button stays
		// hidden.
		if (PlayerPrefs.GetInt("twitter", 0) == 1)
		{
			twitterButton.SetActive(false);
		}
	}

	void OnEnable ()
	{
		if (Global.TutorialProgress == 2 && !Global.FinisShopTutorial)
		{
			MenuController.instance.menuTutorialController.TryShowCase();
		}
		else
		{
			MenuController.instance.menuTutorialController.TryShowDailyTutorial();
		}
    }
	
	void LeaderBoards ()
	{
		if (!Connectivity.IsInternetConnected())
		{
			string message = LocalizationManager.GetText("no_internet");
			MenuController.instance.ShowOneButtonPopup(message, "BACK", MenuController.instance.CloseOneButtonPopup);
		}
		else
		{
			if (GPSManager.instance.IsLoggedIn())
			{
				GPSManager.instance.OpenLeaderboards(GPSManager.LeaderboardType.Multiplayer);
			}
			else
			{
				// Update picks up the login result and opens the leaderboard once the player is
				// signed in.
				GPSManager.instance.LogIn(false);
				showLeaderBoards = true;
			}
		}
	}

	void Achievments ()
	{
		if (!Connectivity.IsInternetConnected())
		{
			string message = LocalizationManager.GetText("no_internet");
			MenuController.instance.ShowOneButtonPopup(message, "BACK", MenuController.instance.CloseOneButtonPopup);
		}
		else
		{
			if (GPSManager.instance.IsLoggedIn())
			{
				GPSManager.instance.OpenAchievments();
			}
			else
			{
				GPSManager.instance.LogIn(false);
				showAchievments = true;
			}
		}
	}

	void Rate ()
	{
	}

	void OnApplicationPause(bool pauseStatus)
	{
		// Only a resume after Twitter opened the link pays 1000 soft currency, and saving the flag
		// stops it from being claimed again.
		if (!pauseStatus)
		{
			if (twitterShowed)
			{
				int money = 1000;
				ShopManager.instance.CreditBalance(money, ShopManager.CurrencyType.soft);
				MenuController.instance.UpdateMoney();

				string message = "CONGRATULATIONS!\nYOU HAVE WON ";
				message += money.ToString();
				message += " CASH";

				MenuController.instance.ShowOneButtonPopup(message, "BACK", MenuController.instance.CloseOneButtonPopup);

                PlayerPrefs.SetInt("twitter", 1);
				twitterButton.SetActive(false);
				twitterShowed = false;
            }
		}
	}

	void Twitter ()
	{
		if (!Connectivity.IsInternetConnected())
		{
			string message = LocalizationManager.GetText("no_internet");
			MenuController.instance.ShowOneButtonPopup(message, "BACK", MenuController.instance.CloseOneButtonPopup);
		}
		else
		{
			Application.OpenURL("https://social.example/studio-games");
			// Arms the reward for the next OnApplicationPause(false).
			twitterShowed = true;
		}
	}

	void Update()
	{
		if (showLeaderBoards && GPSManager.instance.IsLoggedIn())
		{
			showLeaderBoards = false;
			GPSManager.instance.OpenLeaderboards(GPSManager.LeaderboardType.Multiplayer);
		}

		if (showAchievments && GPSManager.instance.IsLoggedIn())
		{
			showAchievments = false;
			GPSManager.instance.OpenAchievments();
		}
	}
}
