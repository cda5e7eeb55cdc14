/*
 * Offers the one-time starter gift, remembered in PlayerPrefs. Show loads the amounts and the bike
 * id. If a rewarded video is cached and the device is online, it shows the offers; otherwise it
 * grants the no-ad gift at once. VideoWatched and GetWithoutAd credit currency, unlock the bike
 * and call Hide. Hide marks the gift claimed and may open the pending level-up window.
 */
using UnityEngine;
using Facebook.Unity;

public class StarterGiftController : MonoBehaviour
{

    public GameObject videoOffer;
    public GameObject noVideoOffer;

    public GameObject videoClaimPopup;
    public TextMesh topTitle, hardWithAd, softWithAd, softWithoutAd;
    public SpriteRenderer bikeSprite;

    int hardWithAdAmount, softWithAdAmount, softWithOutAdAmount, bikeId;

    public void Show()
    {
        topTitle.text = LocalizationManager.GetText("free_new2") + " " + LocalizationManager.GetText("starter_gift");
        // Does nothing once the gift has been claimed.
        if (!ClaimedStarterGift())
        {
            hardWithAdAmount = StarterGiftData.GetHardStart(true);
            softWithAdAmount = StarterGiftData.GetSoftStart(true);
            softWithOutAdAmount = StarterGiftData.GetSoftStart(false);
            // The same bike id is unlocked on both the ad and the no-ad path.
            bikeId = StarterGiftData.GetCarId(false);

            if (AdManager.Instance.IsRewardedVideoCached() && Connectivity.IsInternetConnected())
            {
                // With the kill switch at 1, the two offers go to fixed positions, the no-ad offer
                // on the left and the video offer on the right.
                if (KIllSwitch.starterGift == 1)
                {
                    noVideoOffer.transform.localPosition = new Vector3(-237.4f, 2f, -1);
                    videoOffer.transform.localPosition = new Vector3(247.0f, 2f, -1);
                }

                hardWithAd.text = hardWithAdAmount.ToString();
                softWithAd.text = softWithAdAmount.ToString();
                softWithoutAd.text = softWithOutAdAmount.ToString();
                bikeSprite.sprite = CarsData.instance.cars[bikeId].carSprite;

                gameObject.SetActive(true);
            }
            else
            {
                GetWithoutAd();
            }
        }
    }

    /// <summary>
    /// Any call marks the gift claimed, so Show does nothing afterwards, whether or not an offer
    /// was taken.
    /// </summary>
    public void Hide()
    {
        if (MenuController.instance != null)
            MenuController.instance.UpdateMoney();
        ClaimStarterGift();
        AdManager.RewardedVideoReceivedRewardEvent -= VideoWatched;
        gameObject.SetActive(false);

        if (PlayerLevelManager.Instance.ShouldShowLevelUpWindow)
            PlayerLevelManager.Instance.TryShowLevelUpWindow();
    }

    public void WatchAd()
    {
        if (AdManager.Instance.IsRewardedVideoCached() && Connectivity.IsInternetConnected())
        {
            AdManager.RewardedVideoReceivedRewardEvent -= VideoWatched;
            // Remove-then-add keeps a single subscription; it is dropped again if the video can't
            // be shown.
            AdManager.RewardedVideoReceivedRewardEvent += VideoWatched;
            if (!AdManager.Instance.TryShowRewardedVideo())
                AdManager.RewardedVideoReceivedRewardEvent -= VideoWatched;
        }
    }

    /// <summary>
    /// Uses the amounts and bike id loaded by Show.
    /// </summary>
    public void GetWithoutAd()
    {

        AnalyticsManager.starter_gift_no_ad();

        ShopManager.instance.CreditBalance(softWithOutAdAmount, ShopManager.CurrencyType.soft);

        CarInfo carInfo = CarsData.carsInfo[bikeId];
        carInfo.available = true;
        carInfo.Save();

        Hide();
    }

    /// <summary>
    /// Loads the no-ad amount and bike id itself, so it works without Show having run; does nothing
    /// once the gift is claimed.
    /// </summary>
    public void TryGetWithoutAd()
    {
        if(!ClaimedStarterGift())
        {
            softWithOutAdAmount = StarterGiftData.GetSoftStart(false);
            bikeId =  StarterGiftData.GetCarId(false);
            ShopManager.instance.CreditBalance(softWithOutAdAmount, ShopManager.CurrencyType.soft);

            CarInfo carInfo = CarsData.carsInfo[bikeId];
            carInfo.available = true;
            carInfo.Save();

            Hide();
        }
    }

    /// <summary>
    /// Credits the with-ad hard and soft amounts, unlocks the bike, shows the claim popup and
    /// closes.
    /// </summary>
    void VideoWatched()
    {
        AnalyticsManager.starter_gift_ad();
        AnalyticsManager.ResetTimeLastTutorialEvent();
        ShopManager.instance.CreditBalance(hardWithAdAmount, ShopManager.CurrencyType.hard);
        ShopManager.instance.CreditBalance(softWithAdAmount, ShopManager.CurrencyType.soft);

        CarInfo carInfo = CarsData.carsInfo[bikeId];
        carInfo.available = true;
        carInfo.Save();

        videoClaimPopup.SetActive(true);

        Hide();

        AdManager.RewardedVideoReceivedRewardEvent -= VideoWatched;
    }

    static void ClaimStarterGift()
    {
        PlayerPrefs.SetInt("ClaimedStarterGift", 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// A missing key reads as 0, so a fresh install counts as not claimed.
    /// </summary>
    public static bool ClaimedStarterGift()
    {
        return PlayerPrefs.GetInt("ClaimedStarterGift", 0) == 1;
    }
}
