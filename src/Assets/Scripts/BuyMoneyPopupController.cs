/*
 * Fills a not-enough-money popup. SetMoney picks the currency icon material and two matching
 * offers, then shows them. The popup closes itself through MenuController whenever
 * ShopControllerNew.buyItem fires while it is enabled.
 */
using UnityEngine;

public class BuyMoneyPopupController : MonoBehaviour
{
    public Material hard;
    public Material soft;
    public ShopItemController item1;
    public ShopItemController item2;

    public TextMesh money;

    void OnEnable()
    {
        ShopControllerNew.buyItem += Close;
    }
    void OnDisable()
    {
        ShopControllerNew.buyItem -= Close;
    }


    void Close()
    {
        MenuController.instance.BuyMoneyPopupBack();
    }

    public void SetMoney(int moneyCount, ShopManager.CurrencyType currency)
    {
        MeshRenderer mr = money.GetComponent<MeshRenderer>();
        // Renderer.materials returns a copy, so the slot change only takes effect when the array
        // is assigned back below.
        Material[] materials = mr.materials;
        ShopItemParameters[] offersList = new ShopItemParameters[2];

        switch (currency)
        {
            case ShopManager.CurrencyType.hard:
                materials[1] = hard;
                offersList = ShopControllerNew.GetGamesOffer(moneyCount, 2);
                break;
            case ShopManager.CurrencyType.soft:
                materials[1] = soft;
                offersList = ShopControllerNew.GetMoneyOffer(moneyCount, 2);
                break;
        }
        mr.materials = materials;

        // The quad tag draws material slot 1, the currency icon set above, between the two
        // translated halves. N0 groups digits, so 12500 shows as 12,500 in cultures that use
        // commas.
        money.text = string.Format(Translations.Get("popupTitle_noCashUpgradeLeft"), moneyCount.ToString("N0"))
            + "<quad material=1 size=55/>" + Translations.Get("popupTitle_noCashUpgradeRight");

        item1.Init(offersList[0]);
        item2.Init(offersList[1]);
        item1.gameObject.SetActive(true);
        item2.gameObject.SetActive(true);
    }


}
