/*
 * Fills one shop slot's visuals for one of five kinds of offer: a car, soft currency, hard
 * currency, VIP points or a case. Each Init method turns on the text and sprite renderers that its
 * kind uses and turns off the others, so a slot reused for another kind keeps no stale labels.
 * Every Init ends in InitIconBg, which looks up a background sprite by ShopAmountType in the
 * controller's spritesBackground list. Fields under the headers are used only by some kinds, so
 * several of them are null-checked before being hidden.
 */
using System.Linq;
using UnityEngine;

public class ShopItemSlot : MonoBehaviour {
    /// <summary>
    /// Supplies the VIP sprite, the case sprites and the background table, so it must be assigned
    /// before any Init call.
    /// </summary>
    public ShopControllerNew controller;

    public TextMesh title;
    public SpriteRenderer icon, iconBg;

    [Header ("Motorcycle")]
    public TextMesh power;

    [Header ("Soft/Hard/Vip")]
    public SpriteRenderer iconAmount;

    public TextMesh amount;

    /// <summary>
    /// The power label shows the car's overall with no upgrades and its overall with every upgrade
    /// count at maximum; if GetOverall gives 120 and 180, the label reads "120-180".
    /// </summary>
    public void InitCar (int id) {
        var overall = GarageController.GetOverall (id, 0, 0, 0, 0, 0);
        var scount = InGameTSVManager.instance.GetSpeedUpgradesCount (id);
        var acount = InGameTSVManager.instance.GetAccelerationUpgradesCount (id);
        var bcount = InGameTSVManager.instance.GetBrakingUpgradesCount (id);
        var stcount = InGameTSVManager.instance.GetSteeringUpgradesCount (id);
        var ncount = InGameTSVManager.instance.GetNitroUpgradesCount (id);
        var maxoverall = GarageController.GetOverall (id, scount, acount, bcount, stcount, ncount);

        title.gameObject.SetActive (true);
        title.text = CarsData.instance.cars[id].displayName;

        icon.gameObject.SetActive (true);
        icon.sprite = CarsData.instance.cars[id].carSprite;
        InitIconBg (ShopAmountType.motorcycle);

        power.gameObject.SetActive (true);
        power.text = overall + "-" + maxoverall;

        if (iconAmount != null) {
            iconAmount.gameObject.SetActive (false);
        }

        if (amount != null) {
            amount.gameObject.SetActive (false);
        }
    }

    /// <summary>
    /// The sprite argument is 1-based, so sprite 1 selects softSprite[0]; the N0 format adds group
    /// separators, so 1500 shows as "1,500" in a culture that uses commas.
    /// </summary>
    public void InitSoft (int amount, int sprite) {
        if (title != null) {
            title.gameObject.SetActive (false);
        }

        icon.sprite = SpriteManager.instance.GetSoftSprite (sprite - 1);
        InitIconBg (ShopAmountType.soft);

        if (power != null) {
            power.gameObject.SetActive (false);
        }

        iconAmount.gameObject.SetActive (true);
        iconAmount.sprite = SpriteManager.instance.softIcon;

        this.amount.gameObject.SetActive (true);
        this.amount.text = amount.ToString ("N0");
    }

    /// <summary>
    /// Same layout as InitSoft, but it uses the hard-currency sprite table and icon; sprite 1
    /// selects hardSprite[0].
    /// </summary>
    public void InitHard (int amount, int sprite) {
        if (title != null) {
            title.gameObject.SetActive (false);
        }

        icon.sprite = SpriteManager.instance.GetHardSprite (sprite - 1);
        InitIconBg (ShopAmountType.hard);

        if (power != null) {
            power.gameObject.SetActive (false);
        }

        iconAmount.gameObject.SetActive (true);
        iconAmount.sprite = SpriteManager.instance.hardIcon;

        this.amount.gameObject.SetActive (true);
        this.amount.text = amount.ToString ("N0");
    }

    public void InitVip (int amount) {
        if (title != null) {
            title.gameObject.SetActive (false);
        }

        if (icon != null) {
            icon.sprite = controller.vipSprite;
        }

        InitIconBg (ShopAmountType.vip);

        if (power != null) {
            power.gameObject.SetActive (false);
        }

        iconAmount.gameObject.SetActive (true);
        iconAmount.sprite = SpriteManager.instance.vipIcon;

        this.amount.gameObject.SetActive (true);
        // An amount of 250 shows as "+250 P".
        this.amount.text = "+" + amount.ToString ("N0") + " P";
    }

    public void InitCase (int caseID) {
        // Case IDs are 1-based, while GetBoxType takes a 0-based index.
        var caseIndex = caseID - 1;
        // Box type 1 counts as premium, and any other value is treated as a standard case.
        var premium = InGameTSVManager.instance.GetBoxType (caseIndex) == 1;

        title.gameObject.SetActive (true);
        title.text = LocalizationManager.GetText (premium ? "shop_case_desc_1" : "standard_prizes");

        icon.sprite = premium ? controller.casePremium : controller.caseNormal;
        InitIconBg (premium ? ShopAmountType.variant2 : ShopAmountType.variant1);

        if (power != null) {
            power.gameObject.SetActive (false);
        }

        if (iconAmount != null) {
            iconAmount.gameObject.SetActive (false);
        }

        if (amount != null) {
            amount.gameObject.SetActive (false);
        }
    }

    /// <summary>
    /// Does nothing when iconBg is unset. With no entry for the type, the background is hidden. An
    /// entry with a null sprite clears the sprite but leaves the background in its current active
    /// state.
    /// </summary>
    public void InitIconBg (ShopAmountType type) {
        if (iconBg != null) {
            if ((controller.spritesBackground.Count (x => x.type == type) > 0)) {
                // If several entries share the type, the first one wins.
                var sprite = controller.spritesBackground.First (x => x.type == type).background;

                if (sprite != null) { //In case when type was filled but sprite is null
                    iconBg.gameObject.SetActive (true);
                }
                iconBg.sprite = sprite;
            } else {
                iconBg.gameObject.SetActive (false);
            }
        }
    }
}
