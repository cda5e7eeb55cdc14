/*
 * Checks how shop products are built and priced from the shop_bundle and vip_system tables. Each
 * test writes its own table rows, builds both tables through InGameTSVManager and reads products
 * back with GetItemBundle or GetFreeCase. Offer windows and cooldowns are tested by backdating
 * PlayerPrefs start times rather than by waiting.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

// Rules of the shop's products (ShopItemParameters), read from shop_bundle and vip_system as InGameTSVManager builds them.
public class EconomyTests : GameTest
{
    /// <summary>
    /// Rows given to LoadShop must hold 13 tab-separated values in this column order, after the
    /// title line and the "-" line.
    /// </summary>
    const string ShopHeader = "shop bundle\n-\nID\tBundle ID\tiap_id\tshop_bookmark\tconsumable\tsoft_amount\thard_amount\tcase_id\tvip_points_amount\tcar_model_id\tmin_session\tmin_games\tpack_duration\n";
    /// <summary>
    /// Level 1 is reached at 100 VIP points and gives a 10 purchase bonus and a 25 race bonus.
    /// These are the numbers behind the 1100, 55 and 1.25 expected below.
    /// </summary>
    const string VipTable = "vip system\n-\nID\tvip_cap\tfree_box\tbonus_purchase\tbonus_races\n0\t0\t1\t0\t0\n1\t100\t1\t10\t25\n";

    /// <summary>
    /// Adds a ShopManager after the tables are built; the tests reach it through
    /// ShopManager.instance.
    /// </summary>
    InGameTSVManager LoadShop(string rows)
    {
        UseResources(("shop_bundle.tsv", ShopHeader + rows), ("vip_system.tsv", VipTable));
        InGameTSVManager tables = new GameObject("tables").AddComponent<InGameTSVManager>();
        tables.GenerateVipSystemData(string.Empty);
        tables.GenerateShopBundleData(string.Empty);
        new GameObject("shop").AddComponent<ShopManager>();
        return tables;
    }

    /// <summary>
    /// Writes a start time the given number of hours in the past, in a fixed invariant format, so a
    /// test can put an offer or cooldown past its end without waiting.
    /// </summary>
    static void StartedHoursAgo(string key, double hours)
    {
        PlayerPrefs.SetString(key, DateTime.Now.AddHours(-hours).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
    }

    [Fact]
    public void AmountsGetTheVipPurchaseBonusAndRaceEarningsTheRaceBonus()
    {
        InGameTSVManager tables = LoadShop(
            "0\tcoins\tcoins\t1\tc\t1000\t0\t0\t0\t0\t0\t0\t0\n" +
            "1\tgems\tgems\t0\tc\t0\t50\t0\t0\t0\t0\t0\t0\n");

        Assert.Equal(1000, tables.GetItemBundle("coins").GetSoft());
        Assert.Equal(1f, tables.GetVipModeLevelCap().GetBonusRace());

        // 100 VIP points meet row 1's vip_cap. The amounts then expected are 1000 * 1.10 = 1100
        // soft, 50 * 1.10 = 55 hard and a race multiplier of 1 + 25/100 = 1.25.
        ShopManager.instance.CreditBalance(100, ShopManager.CurrencyType.vip);
        Assert.Equal(1100, tables.GetItemBundle("coins").GetSoft());
        Assert.Equal(55, tables.GetItemBundle("gems").GetHard());
        Assert.Equal(1.25f, tables.GetVipModeLevelCap().GetBonusRace());
        Assert.Equal("coins", ShopControllerNew.GetMoneyOffer(1100).Single().bundleID);
    }

    [Fact]
    public void PackCardHasFiveSlotsOnlyForMoreThanThreeRewards()
    {
        InGameTSVManager tables = LoadShop(
            "0\tsmall\tsmall\t2\tc\t100\t10\t1\t0\t0\t0\t0\t0\n" +
            "1\tbig\tbig\t2\tc\t100\t10\t1\t5\t2\t0\t0\t0\n");

        // small gives soft, hard and a case, so 3 slots. big also gives 5 VIP points and car 2, so
        // 5 slots.
        Assert.Equal(3, tables.GetItemBundle("small").GetItems());
        Assert.Equal(5, tables.GetItemBundle("big").GetItems());
    }

    [Fact]
    public void OfferWaitsForSessionsAndRacesThenRunsForItsHours()
    {
        // The row needs 2 sessions and 1 race (min_session, min_games) and then runs for 24 hours
        // (pack_duration).
        InGameTSVManager tables = LoadShop("0\tpack\tpack\t2\tc\t100\t10\t0\t0\t0\t2\t1\t24\n");
        DateTime shopStart = ShopControllerNew.GetTimeInit();

        Assert.False(tables.GetItemBundle("pack").IsAvailable(shopStart));
        Global.IncreaseSessionCount();
        Global.IncreaseSessionCount();
        // With two sessions but no race the entry rule still fails.
        Assert.False(tables.GetItemBundle("pack").IsAvailableEntry(shopStart));
        Global.IncreaseRacesPlayed();

        ShopItemParameters pack = tables.GetItemBundle("pack");
        Assert.True(pack.IsAvailable(shopStart));
        Assert.True(ShopControllerNew.IsNewSpecialPack());
        Assert.InRange((pack.InitPack() - DateTime.Now).TotalHours, 23.9, 24.0);

        pack.displayed = true;
        Assert.False(ShopControllerNew.IsNewSpecialPack());

        // The start key is "shopItem_" plus the bundle ID. Starting 25 hours ago puts the pack
        // past its 24 hours, so it closes even though the entry rule still holds.
        StartedHoursAgo("shopItem_pack_start", 25);
        Assert.False(tables.GetItemBundle("pack").IsAvailable(shopStart));
        Assert.True(tables.GetItemBundle("pack").IsAvailableEntry(shopStart));
    }

    [Fact]
    public void FreeCaseIsFreeAgainAfterItsCooldown()
    {
        // Bundle ID "0" with a 24-hour pack_duration gives the free case's cooldown.
        InGameTSVManager tables = LoadShop("0\t0\tfree_case\t3\tc\t0\t0\t1\t0\t0\t0\t0\t24\n");
        DateTime shopStart = ShopControllerNew.GetTimeInit();

        ShopItemParameters freeCase = tables.GetFreeCase();
        Assert.True(freeCase.IsAvailable(shopStart));
        Assert.True(freeCase.CaseTimer());

        freeCase.TakeForFree();
        freeCase = tables.GetFreeCase();
        Assert.False(freeCase.IsAvailable(shopStart));
        Assert.False(freeCase.CaseTimer());
        Assert.True(freeCase.ShowCase(shopStart));
        Assert.InRange((freeCase.SinceWhenAvailable() - DateTime.Now).TotalHours, 23.9, 24.0);

        // 24.5 hours ago is past the 24-hour cooldown, so the case opens again.
        StartedHoursAgo("shopItem_0_free", 24.5);
        Assert.True(tables.GetFreeCase().IsAvailable(shopStart));
    }

    [Fact]
    public void BuyingTellsTheShopAndIsKeptSoAOneTimeOfferCloses()
    {
        InGameTSVManager tables = LoadShop(
            "0\tpack\tpack\t2\tc\t100\t10\t0\t0\t0\t0\t0\t0\n" +
            "1\tcoins\tcoins\t1\tc\t1000\t0\t0\t0\t0\t0\t0\t0\n");
        DateTime shopStart = ShopControllerNew.GetTimeInit();
        int bought = 0;
        Action onBuy = () => bought++;
        ShopControllerNew.buyItem += onBuy;
        try
        {
            tables.GetItemBundle("pack").Buy();
            tables.GetItemBundle("coins").Buy();
        }
        finally
        {
            // buyItem is static, so the handler is removed even on failure; otherwise it would
            // stay attached for later tests.
            ShopControllerNew.buyItem -= onBuy;
        }

        Assert.Equal(2, bought);
        Assert.True(tables.GetItemBundle("pack").Purchased());
        Assert.False(tables.GetItemBundle("pack").IsAvailable(shopStart));
        Assert.True(tables.GetItemBundle("coins").IsAvailable(shopStart));
    }

    [Fact]
    public void StarterGiftGivesTheWithAdRowOnlyForWatchingAnAd()
    {
        // Row 0 is the plain gift and row 1 the gift for watching an ad; the bool picks the row.
        UseResources(("starterGift.tsv", "starter gift\n-\nID\tsoft_start\thard_start\tcar_id\n0\t500\t0\t2\n1\t1500\t20\t2\n"));

        Assert.Equal(500, StarterGiftData.GetSoftStart(false));
        Assert.Equal(0, StarterGiftData.GetHardStart(false));
        Assert.Equal(1500, StarterGiftData.GetSoftStart(true));
        Assert.Equal(20, StarterGiftData.GetHardStart(true));
        Assert.Equal(2, StarterGiftData.GetCarId(false));
    }
}
