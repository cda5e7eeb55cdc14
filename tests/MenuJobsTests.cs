using UnityEngine;
using Xunit;

// The menu's jobs (issue 5) played through the player's scenes.
public class MenuJobsTests : PlayerTest
{
    // 1. Boot: the first launch downloads the kill switch from the content server, shows the entry interstitial on the ad
    // stand-in, opens the main menu with the balances and the level bar, and the loader goes; a later launch reads the kill
    // switch from PlayerPrefs.
    [Fact]
    public void Boot_OpensTheMainMenuAndDownloadsTheKillSwitchOnce()
    {
        var log = CaptureLog();
        LaunchToMenu();

        Assert.Contains(log, l => l.Contains("Showing interstitial"));
        Assert.Contains(log, l => l.Contains("Interstitial Ad closed"));

        // Stored as 0 after the first launch, from a default of 1.
        Assert.Equal(0, PlayerPrefs.GetInt("KIllSwitchFirstSesion", 1));
        Assert.Equal(0, PlayerPrefs.GetInt("kill_switchstarterGift", -1));
        string screen = Screen();
        Assert.Contains("CurrencyPanel/_SoftText: 0", screen);
        Assert.Contains("PlayerLevelUpBarItem/lvlLabel: LV. 1", screen);
        NoErrors();

        // The value is changed by hand, so a second download would overwrite it.
        PlayerPrefs.SetInt("kill_switchstarterGift", 2);
        Relaunch();
        WaitUntil(() => MenuController.instance != null);
        // The relaunch keeps the edited 2, which shows the kill switch is read from PlayerPrefs
        // rather than downloaded again.
        Assert.Equal(2, PlayerPrefs.GetInt("kill_switchstarterGift", -1));

        // a launch whose ad config (downloaded earlier) has no country group for the device, offline while the loader waits for
        // the ad: the wait throws nothing; once online with an interstitial loaded the entry ad is refused, and a race start's
        // counter and a rewarded video go on (mend: all read the missing subconfig)
        PlayerPrefs.SetString("AdM_Config", "{\"countryGroups\":[{\"countries\":[\"zz-ZZ\"],\"subconfigs\":[]}]}");
        // The only country group is "zz-ZZ", so no group matches the device.
        Relaunch();
        // Going offline before the menu opens makes the loader wait for the ad while there is no
        // connection.
        StandInPlatform.Reachable = false;
        WaitUntil(() => MenuController.instance != null);
        Do("press Loader.PPPlay");
        Do("wait 1");
        StandInPlatform.Reachable = true;
        WaitUntil(() => AdManager.IsInterstitialReady());
        // The entry ad is refused even though an interstitial is ready.
        Assert.False(AdManager.Instance.TryShowEntryInterstitial());
        AdManager.Instance.IncrementCountersForTrigger("counter_gameplay");
        Assert.True(AdManager.Instance.TryShowRewardedVideo());
        Assert.DoesNotContain(StandIn.Errors, e => e.StartsWith("Exception"));
    }

    // 2. Privacy: from the second session the privacy panel shows until PPPlay hides it and records the choice.
    [Fact]
    public void Privacy_PanelShowsAndPlayRecordsTheChoice()
    {
        // The privacy panel appears only from the second session, and a PrivacyPolicy of 0 makes
        // sure it shows.
        PlayedBefore();
        PlayerPrefs.SetInt("PrivacyPolicy", 0);
        Launch();
        WaitUntil(() => Shown("Loader/PrivacyPolicy"));

        Do("press Loader.PPPlay");

        Assert.Equal(1, PlayerPrefs.GetInt("PrivacyPolicy", 0));
        WaitUntil(() => Object.FindObjectOfType<Loader>() == null);
        NoErrors();
    }

    // 3. Navigation: each pane opens by its method and Back (Escape) returns; Back on the main menu asks to quit.
    [Fact]
    public void Navigation_PanesOpenAndBackReturnsThenAsksToQuit()
    {
        PlayedBefore();
        LaunchToMenu();
        Do("wait 1");
        Assert.True(Shown("MenuController/MainMenu"));

        Do("press MenuController.OpenOptions");
        Assert.True(Shown("MenuController/Options"));
        Do("key Escape");
        Assert.True(Shown("MenuController/MainMenu"));

        Do("press MenuController.OpenShop");
        Assert.True(Shown("MenuController/Shop"));
        Do("key Escape");
        Assert.True(Shown("MenuController/MainMenu"));

        Do("press MenuController.OpenGarage");
        Do("wait 1");
        Assert.True(Shown("MenuController/Garage"));
        Do("press MenuController.OpenStageSelect");
        Assert.True(Shown("MenuController/StageSelect"));
        Assert.DoesNotContain("#ARGH", Screen()); // the side panel's labels before a pin is picked
        Do("wait 1");
        Assert.False(Shown("MenuController/StageSelect/StarterPack/Offer")); // no pack offered: it stays off the screen
        Do("key Escape");
        // Back from the stage map returns to the garage that opened it, not to the main menu.
        Assert.True(Shown("MenuController/Garage"));
        Do("key Escape");
        Assert.True(Shown("MenuController/MainMenu"));

        Do("key Escape");
        Assert.Contains("PopupTwoButtons/Text: Do you want to quit the game?", Screen());
        // The right button closes the popup without quitting.
        Do("tap MenuController/PopupTwoButtons/NormalButton/Right");
        Assert.False(Shown("MenuController/PopupTwoButtons"));
        NoErrors();
    }

    // 4. Options: the steering and acceleration toggles show the new value and are saved when the pane closes; a finger put on
    // a point of the sound, music or graphics slider takes the handle there, and the value is saved and applied when it lifts.
    [Fact]
    public void Options_TogglesAndSlidersSaveTheirValues()
    {
        PlayedBefore();
        LaunchToMenu();
        Do("press MenuController.OpenOptions");
        Assert.Contains("Options/Steering: TILT", Screen());

        Do("press OptionsController.ToggleSteering");
        Do("press OptionsController.ToggleAcceleration");
        string screen = Screen();
        Assert.Contains("Options/Steering: BUTTONS", screen);
        Assert.Contains("Options/Acceleration: MANUAL", screen);
        // The toggled values are saved only when the pane closes.
        Do("key Escape");

        Assert.Equal(1, PlayerPrefs.GetInt("steering", 0));
        Assert.Equal(1, PlayerPrefs.GetInt("acceleration", 0));

        Do("press MenuController.OpenOptions");
        // Each slider point is held and released. The value is taken where the finger goes down
        // and saved when it lifts.
        foreach (string point in new[] { "Sound/Bar/100", "Music/Bar/25", "Graphics/Bar/50" })
        {
            Do("hold MenuController/Options/" + point);
            Do("release MenuController/Options/" + point);
        }
        Assert.Equal(1f, PlayerPrefs.GetFloat("soundValue", 0f), 3);
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("musicValue", 0f), 3);
        // The first AudioSource plays the music, so it carries the 0.25 music value.
        Assert.Equal(0.25f, SoundManager.instance.GetComponents<AudioSource>()[0].volume, 3);   // the menu music
        Assert.Equal(1, PlayerPrefs.GetInt("graphics", 0));
        // The middle of the graphics bar stores 1 and sets quality level 2.
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        NoErrors();
    }

    // 5. Language: the first launch asks for it; the choice changes the labels and survives a restart; the options pane hides its
    // own language list.
    [Fact]
    public void Language_ChosenOnFirstLaunchSurvivesARestart()
    {
        Launch();
        WaitUntil(() => Shown("MenuController/LanguagePopup"));
        // No language is saved before the choice is made.
        Assert.Equal("", PlayerPrefs.GetString("lang", ""));

        // The fifth entry, Lang4, is Polish ("pl").
        Do("tap MenuController/LanguagePopup/Lang4");
        Do("press LanguagePopup.ChooseLang");
        Assert.Equal("pl", PlayerPrefs.GetString("lang", ""));
        Assert.Contains("Day1/dayText: DZIEŃ 1", Screen());

        Relaunch();
        // The relaunch is the second session, so the privacy panel has to be passed first.
        WaitUntil(() => Shown("Loader/PrivacyPolicy"));
        Do("press Loader.PPPlay");
        WaitUntil(() => Global.loaderDone);
        Do("wait 1");
        Assert.Equal("pl", PlayerPrefs.GetString("lang", ""));
        Assert.Contains("RESET ZA", Screen());
        Assert.False(Shown("MenuController/LanguagePopup"));

        Do("tap MenuController/Daily/Claim");
        // the options pane hides its language row (OptionsController.OnEnable), so its button cannot be tapped
        Do("press MenuController.OpenOptions");
        Assert.Contains("Options/Steering: PRZECHYL", Screen());
        // The language button is hidden, so there is nothing to press.
        Assert.StartsWith("no active button", Do("press OptionsController.ToggleLanguage"));
        Assert.False(Shown("MenuController/OptionsLanguage"));
        NoErrors();
    }

    // 6. Menu tutorial: on the first launch (MenuTutorialProgress 0), after the daily bonus, hands lead from the main menu to the
    // garage and the stage map, whose animation plays; the tutorial picks story mode and the first stage, shows the hand on Play
    // and moves MenuTutorialProgress to 1.
    [Fact]
    public void MenuTutorial_FirstLaunchLeadsToTheFirstStage()
    {
        // A saved language keeps the first-launch language popup from opening.
        PlayerPrefs.SetString("lang", "en");
        LaunchToMenu();
        Do("tap MenuController/Daily/Claim");
        Do("wait 1");
        Assert.True(Shown("MenuController/MainMenu/handPlayMenu"));
        Assert.True(Global.menuTutorialRunning);

        Do("tap MenuController/MainMenu/Play");
        Assert.False(Shown("MenuController/MainMenu/handPlayMenu"));
        Assert.True(Shown("MenuController/Garage/handGarage"));
        Do("tap MenuController/Garage/PurchaseBar/Play");
        Do("wait 2");

        Assert.True(Shown("MenuController/StageSelect/StageMenu/handPlay"));
        Assert.True(Global.isStoryMode);
        Assert.Equal(0, StageController.s_currentStageID);
        // The tutorial moves from stage 0 to 1 once the hand on Play shows.
        Assert.Equal(1, PlayerPrefs.GetInt("MenuTutorialProgress", 0));
        NoErrors();
    }

    // 7. Avatar: the chosen avatar is saved and marked.
    [Fact]
    public void Avatar_ChoiceIsSavedAndMarked()
    {
        PlayedBefore();
        LaunchToMenu();
        Do("tap MenuController/MainMenu/Avatar");
        Do("tap MenuController/AvatarPopup/Avatar3");

        Assert.Equal(3, PlayerPrefs.GetInt("PlayerAvatarID", 0));
        Assert.True(Shown("MenuController/AvatarPopup/Avatar3/Selection"));
        Assert.False(Shown("MenuController/AvatarPopup/Avatar0/Selection"));
        Do("tap MenuController/AvatarPopup/Save");
        Assert.False(Shown("MenuController/AvatarPopup"));
        NoErrors();
    }

    // 8. Player profile: the player's own row opens the profile with the saved statistics and the favourite bike; Back closes it.
    [Fact]
    public void PlayerProfile_ShowsTheSavedStatisticsAndFavouriteBike()
    {
        PlayedBefore();
        PlayerPrefs.SetInt("scoreOneWay", 1200);
        PlayerPrefs.SetInt("nearMisses", 40);
        PlayerPrefs.SetInt("crashesTotal", 3);
        PlayerPrefs.SetInt("favouriteCarIndex", 2);
        LaunchToMenu();
        // With one win reported, the player fills the first row.
        WeekWins(1);
        Do("press MainMenuController.LeaderBoards");

        Do("tap Leaderboard/Container/Row0");
        string screen = Screen();
        Assert.Contains("PlayerProfile/Nickname: Player", screen);
        Assert.Contains("PlayerProfile/OneWayScore: 1200", screen);
        Assert.Contains("PlayerProfile/HighestNearMiss: 40", screen);
        Assert.Contains("PlayerProfile/TotalCrashes: 3", screen);
        // The saved favourite index 2 is the Raptor 600.
        Assert.Contains("PlayerProfile/FavouriteCar: Raptor 600", screen);

        Do("key Escape");
        Assert.False(Shown("Leaderboard/PlayerProfile"));
        NoErrors();
    }

    // The leaderboard server holds the player's multiplayer wins of this week (each won race reports one more: ResultWindow.cs:120).
    private static void WeekWins(int wins)
    {
        GPSManager.instance.SetLeaderboard(GPSManager.LeaderboardType.Multiplayer, wins);
    }

    // 9. Leaderboards and achievements: signed in on the Social stand-in, a reported score shows as the player's row, the best
    // tab shows the best of the saved weeks and the week tab this week again, and the achievements open; with no connection,
    // the no-internet popup.
    [Fact]
    public void Leaderboards_ShowRowsWhenSignedInAndNoInternetPopupOffline()
    {
        PlayedBefore();
        // A saved earlier week in which Bob reached 900, which the best tab shows above this
        // week's 2.
        PlayerPrefs.SetString("lastWeek1", "id2;Bob;1;900_");
        var log = CaptureLog();
        LaunchToMenu();
        Assert.True(Social.localUser.authenticated);
        WeekWins(2);
        Do("press MainMenuController.LeaderBoards");
        string screen = Screen();
        Assert.Contains("Leaderboard/Container/Row0/name_txt: PLAYER - 2", screen);
        Assert.Contains("Leaderboard/Container/Row0/position_txt: 1", screen);
        // The server holds only the player, so the second row shows NONE.
        Assert.Contains("Leaderboard/Container/Row1/name_txt: NONE", screen);
        Assert.True(Shown("Leaderboard/Container/Row0/selection"));
        Do("tap Leaderboard/Tabs/Best");
        Assert.Contains("Leaderboard/Container/Row0/name_txt: BOB - 900", Screen());
        Do("tap Leaderboard/Tabs/Week");
        Assert.Contains("Leaderboard/Container/Row0/name_txt: PLAYER - 2", Screen());

        Do("press MainMenuController.Achievments");
        Assert.Contains(log, l => l.Contains("ShowAchievementsUI"));

        // The leaderboards opened online a moment ago; offline they give way to the popup.
        StandInPlatform.Reachable = false;
        Do("press MainMenuController.LeaderBoards");
        Assert.Contains("PopupOneButton/Text: No internet connection", Screen());
        NoErrors();
    }

    // 10. Twitter: opening the link and coming back credits 1000 once.
    [Fact]
    public void Twitter_ComingBackFromTheLinkCredits1000Once()
    {
        PlayedBefore();
        LaunchToMenu();
        decimal soft = ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);

        Do("press MainMenuController.Twitter");
        // Coming back from the link twice must still credit only once, and the "twitter" flag
        // records that.
        Do("pause on");
        Do("pause off");
        Do("pause on");
        Do("pause off");

        Assert.Equal(soft + 1000, ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft));
        Assert.Equal(1, PlayerPrefs.GetInt("twitter", 0));
        Assert.Contains("YOU HAVE WON 1000 CASH", Screen());
        Assert.False(Shown("MenuController/MainMenu/Twitter"));
        NoErrors();
    }

    // 11. The game's own checks hold for a player: a locked bike's garage shows no play button, a locked stage's pin hides the
    // stage menu's play button, and a VIP race above the player's VIP level shows the locked button in its place.
    [Fact]
    public void LockedBikeLockedStageAndVipRaceAboveTheLevelCannotBePlayed()
    {
        PlayedBefore();
        LaunchToMenu();
        Do("press MenuController.OpenGarage");
        Do("wait 1");
        Do("press GarageController.NextCar");
        Do("press GarageController.NextCar");
        Do("wait 1");
        // Two NextCar presses from the first bike reach index 2.
        Assert.Equal(2, GarageController.selectedCarIndex); // the Raptor, not owned
        Assert.False(CarsData.carsInfo[GarageController.selectedCarIndex].available);
        Assert.StartsWith("no active button", Do("press MenuController.OpenStageSelect"));
        Assert.False(Shown("MenuController/StageSelect"));

        // Two PreviousCar presses go back to the first bike, which is owned.
        Do("press GarageController.PreviousCar");
        Do("press GarageController.PreviousCar");
        Do("press MenuController.OpenStageSelect");
        Do("wait 1");
        Do("tap MenuController/StageSelect/Map/Content/Stage5");
        Assert.Equal(5, StageController.s_currentStageID);
        Assert.StartsWith("no active button", Do("press StageMenu.PlayStage"));
        Do("tap MenuController/StageSelect/Map/Content/Stage5");
        Do("wait 1");

        Do("press StageController.SelectStage");
        Do("press StageMenu.SelectVipMode");
        Assert.True(Shown("MenuController/StageSelect/StageMenu/PlayButton/Locked"));
        Assert.StartsWith("no active button", Do("press StageMenu.PlayStage"));
        Assert.False(Shown("MenuController/VipMode"));
        Do("wait 2");
        Assert.Equal("MainMenu", StandIn.ActiveSceneName);
        // Two seconds on, the scene is still MainMenu and racesPlayed is still 0, so no race has
        // started.
        Assert.Equal(0, PlayerPrefs.GetInt("racesPlayed", 0));
        NoErrors();
    }
}
