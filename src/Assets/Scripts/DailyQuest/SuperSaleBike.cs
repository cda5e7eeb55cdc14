/*
 * A tappable offer card for a single bike. Show sets the bike id and fills in the sprite, the name
 * and the premium price. A touch shrinks the card and restores it on release, then BuyBike opens a
 * confirmation popup when the hard balance is enough. Otherwise it opens the popup to buy the
 * missing hard currency.
 */
using Facebook.Unity;
using UnityEngine;

public class SuperSaleBike : Multitouchable
{
    public DailyQuestSummaryController dailyQuestSummaryController;
    public SpriteRenderer bikeSprite;
    public TextMesh bikeName;
    public TextMesh hardPrice;

    /// <summary>
    /// Stays -1 until Show is called; while it is -1, BuyBike does nothing.
    /// </summary>
    int bikeId = -1;
    Vector3 originalScale;


    private void Awake()
    {
        originalScale = gameObject.transform.localScale;
    }

    public void Show(int _bikeId)
    {
        bikeId = _bikeId;

        bikeSprite.sprite = CarsData.instance.cars[bikeId].carSprite;
        bikeName.text = CarsData.instance.cars[bikeId].displayName;
        hardPrice.text = InGameTSVManager.instance.GetCarPremiumPrice(bikeId).ToString();
    }

    public override void OnTouchDown(Vector3 touchPosition, bool moved = false)
    {
        SoundManager.instance.PlayButtonSound();
        iTween.ScaleTo(this.gameObject, iTween.Hash("scale", originalScale * 0.9f, "time", 0.2f, "ignoretimescale", true));
    }

    public override void OnTouchUp(bool moved = false)
    {
        iTween.ScaleTo(this.gameObject, iTween.Hash("scale", originalScale, "time", 0.2f, "ignoretimescale", true));
        BuyBike();
    }

    public void BuyBike()
    {
        if (bikeId != -1)
        {
            int hardPrice = InGameTSVManager.instance.GetCarPremiumPrice(bikeId);
            if (ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard) >= hardPrice)
            {
                PopupsController.instance.ShowBuyPopup(Translations.Get("popupTitle_buyBikeConfirm"), BuyCarPremium,
                    null, ShopManager.CurrencyType.hard, hardPrice);
            }
            else
            {
                int cost = 0;
                // Only the shortfall is requested: a price of 50 with a balance of 30 asks for 20.
                cost = hardPrice - (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard);
                PopupsController.instance.ShowBuyCurrencyPopup(ShopManager.CurrencyType.hard, cost);
            }
        }
    }

    void BuyCarPremium()
    {
        // The price is read again at confirmation time. The bike is unlocked only when
        // DebitBalance reports success.
        var hardPrice = InGameTSVManager.instance.GetCarPremiumPrice(bikeId);

        if (ShopManager.instance.DebitBalance(hardPrice, ShopManager.CurrencyType.hard))
        {
            CarsData.carsInfo[bikeId].available = true;
            CarsData.carsInfo[bikeId].Save();
        }
    }
}
