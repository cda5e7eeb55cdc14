/*
 * Shows a one-time entry offer for a special pack from a coroutine. It picks an unpurchased
 * special-pack item: the one whose bundle ID equals KIllSwitch.iapEntrySku, or, when that is
 * empty, the first available entry item. For five-item packs it shows the pattern view until the
 * purchase lands. Buy is hooked to ShopControllerNew.buyItem only while an offer is shown, and the
 * static showEntry flag turns off future calls once an offer has run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class AIPEntryController : MonoBehaviour
{
    public static AIPEntryController Instance;

    [Header("Items")]
    public ShopItemController specialPack5itemsPattern;

    /// <summary>
    /// Loop exit flag. It is true straight away for packs that are not five items; otherwise Buy
    /// sets it once the item reports purchased.
    /// </summary>
    bool exit;

    public static bool showEntry = true;

    ShopItemParameters item;
    List<ShopItemParameters> allItems;
    void Awake()
    {
        Instance = this;
        allItems = InGameTSVManager.instance.GetAllItemsShop();
    }

    void OnEnable()
    {

    }

    void OnDisable()
    {
    }

    void OnDestroy()
    {
        ShopControllerNew.buyItem -= Buy;
    }

    public IEnumerator TryShowAIPEntry()
    {
        if (showEntry)
        {
            if (KIllSwitch.iapEntrySku != string.Empty)
                item = allItems.Where(x => x.shop_bookmark == ShopItemTabs.special_pack && x.bundleID == KIllSwitch.iapEntrySku && !x.Purchased()).FirstOrDefault();
            else
                item = allItems.Where(x => x.shop_bookmark == ShopItemTabs.special_pack && x.IsAvailableEntry(ShopControllerNew.GetTimeInit())
            && !x.Purchased() && x.entry_iap).FirstOrDefault();


            if (item != null)
            {
                ShopControllerNew.buyItem += Buy;
                item.timerAvailable = false;

                exit = item.GetItems() != 5;

                if (item.GetItems() == 5)
                {
                    specialPack5itemsPattern.Init(item);
                    specialPack5itemsPattern.gameObject.SetActive(true);
                }

                // Even after exit is set, the coroutine keeps waiting while the case window or the
                // player level window is still active.
                while (!exit || MenuController.instance.caseWindows.gameObject.activeSelf || MenuController.instance.playerLevelWindow.gameObject.activeSelf)
                {
                    yield return null;
                }

                if (item.GetItems() == 5)
                {
                    specialPack5itemsPattern.gameObject.SetActive(false);
                }

                showEntry = false;
            }
            ShopControllerNew.buyItem -= Buy;
        }

        yield return null;
    }

    void Exit()
    {
        exit = true;
    }



    void Buy()
    {
        exit = item.Purchased();
    }








}
