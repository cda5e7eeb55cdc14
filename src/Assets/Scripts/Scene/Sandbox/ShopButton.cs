/*
 * Shop item button with three states chosen in Refresh: a bundle priced by the store, a free case,
 * or a case bought with hard currency. A press shrinks the button and a drag adds up distance and
 * time. On release the purchase goes ahead only if the gesture was a short tap and the list is not
 * moving. The release repeats the same three-way check, adding the tutorial, analytics and a guard
 * for a missing shop.
 */
using UnityEngine;

public class ShopButton : Touchable
{
    public ShopItemController controller;

    public TextMesh priceText;

    [Header("Case")]
    public TextMesh ammout;

    public SpriteRenderer ammountIcon;

    private Vector3 lastPos;

    private float offset;

    private float timeDrag;

    /// <summary>
    /// Total drag distance, in touch-position units, above which a release counts as a scroll.
    /// </summary>
    float admissibleOffset = 30;

    /// <summary>
    /// Seconds spent dragging, summed only over drag events, above which a release is ignored.
    /// </summary>
    float admissibleTime = 0.5f;

    /// <summary>
    /// Set only in Refresh's hard-currency branch, and used as both the price shown and the amount
    /// charged on release.
    /// </summary>
    private float hardCost;

    public Vector3 originalScale;

    void Awake()
    {
        originalScale = gameObject.transform.localScale;
    }
    void OnEnable()
    {
        Refresh();
    }

    public void Refresh()
    {
        // A bundleID other than "0" marks a real-money store item priced by ShopManager.
        if (controller.parameters.bundleID != "0")
        {
            priceText.gameObject.SetActive(true);
            priceText.text = ShopManager.instance.GetPrice(controller.parameters.bundleID);
            if (ammout) { ammout.gameObject.SetActive(false); }
            if (ammountIcon) { ammountIcon.gameObject.SetActive(false); }
        }
        else if (ShopControllerNew.ShowTutorial() || (controller.parameters.IsAvailable(controller.controller.timeInit)
                                && InGameTSVManager.instance.GetVipModeLevelCap().free_box))
        {
            // The free label shows during the tutorial, or when the case is available and the VIP
            // level cap allows free boxes.
            priceText.gameObject.SetActive(true);
            priceText.text = LocalizationManager.GetText("free_new2");
            if (ammout) { ammout.gameObject.SetActive(false); }
            if (ammountIcon) { ammountIcon.gameObject.SetActive(false); }
        }
        else
        {
            priceText.gameObject.SetActive(false);
            // This branch uses ammout and ammountIcon without the null checks of the other
            // branches, so both must be assigned.
            ammout.gameObject.SetActive(true);
            ammountIcon.gameObject.SetActive(true);
            // The cost table is read at case_id - 1, so case 3 reads entry 2.
            hardCost = InGameTSVManager.instance.GetPrizeidCost(this.controller.parameters.case_id - 1);
            ammout.text = hardCost.ToString();
            ammountIcon.sprite = SpriteManager.instance.hardIcon;

        }
    }

    public override void OnTouchDown(Vector2 touchPos)
    {
        lastPos = touchPos;
        offset = 0;
        timeDrag = 0;
        // Shrinks to 90% over 0.2 s while pressed; OnTouchUp scales it back.
        iTween.ScaleTo(base.gameObject, iTween.Hash("scale", originalScale * 0.9f, "time", 0.2f));
    }

    public override void OnTouchDrag(Vector2 touchPos)
    {
        // Adds up path length, not net displacement, so wiggling back and forth also counts toward
        // the limit.
        offset += Vector2.Distance(lastPos, touchPos);
        timeDrag += Time.deltaTime;
        lastPos = touchPos;
    }

    public override void OnTouchUp()
    {
        iTween.ScaleTo(base.gameObject, originalScale, 0.2f);
        // Ignores taps while the parent list is moving.
        if (controller.controller != null && controller.controller.IsMove())
        {
            return;
        }

        // For example, a drag of 40 units or one lasting 0.6 s counts as a scroll, so nothing is
        // bought.
        if (AdManager.blockUI || offset > admissibleOffset || timeDrag > admissibleTime)
        {
            return;
        }

        // Reports a failed purchase when the shop or the item controller is missing.
        if (ShopManager.instance == null || controller == null)
        {
            if (MenuController.instance != null)
            {
                MenuController.instance.ShowFailedPurchase(Translations.Get("popupTitle_purchaseFailed"));
                return;
            }
        }

        if (controller.parameters.bundleID != "0")
        {
            ShopManager.instance.Buy(controller.parameters);
        }
        else if ((controller.parameters.IsAvailable(controller.controller.timeInit)
                                && InGameTSVManager.instance.GetVipModeLevelCap().free_box) || ShopControllerNew.ShowTutorial())
        {
            // Tutorial opens log their own analytics event and do not use up the free case.
            if (ShopControllerNew.ShowTutorial())
                AnalyticsManager.tut_case_open();
            else
                AnalyticsManager.case_normal();
            MenuController.instance.caseWindows.TryShowCaseWindows(this.controller.parameters.case_id - 1);
            if(!ShopControllerNew.ShowTutorial())
                controller.parameters.TakeForFree();
            // Called on every free open, tutorial or not; Refresh then shows the button's next
            // state.
            ShopControllerNew.FinishShopTutorial();
            Refresh();
        }
        else if ((decimal)hardCost <= ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard))
        {
            // hardCost was computed by Refresh, so the charge matches the price shown; it is
            // converted to decimal to match the balance type.
            ShopManager.instance.DebitBalance((decimal)hardCost, ShopManager.CurrencyType.hard);
            MenuController.instance.caseWindows.TryShowCaseWindows(this.controller.parameters.case_id - 1);
            // Only items under the case-pack tab log purchase analytics.
            if (controller.parameters.shop_bookmark == ShopItemTabs.casePack)
            {
                AnalyticsManager.case_normal();
                AnalyticsManager.buy(controller.parameters);
            }
            controller.parameters.Buy();
        }
        else
        {
            // The localized template receives the case's price as its argument.
            string message = string.Format(LocalizationManager.GetText("popupTitle_noCashUpgradeLeft"), hardCost);
            MenuController.instance.ShowOneButtonPopup(message, "OK", MenuController.instance.CloseOneButtonPopup);
        }



    }
}
