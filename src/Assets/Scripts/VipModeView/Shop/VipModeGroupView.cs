/*
 * Passes one VIP level's five perks to their item views; each call picks the VipShopItemView.Init
 * overload that matches the type of the VipModeLevel field.
 */
using UnityEngine;

public class VipModeGroupView : MonoBehaviour {
    public VipShopItemView freeCase, extraPurcheses, extraRace, noAds, vipMode;

    public void Init (VipModeLevel level) {
        freeCase.Init (level.free_box);
        extraPurcheses.Init (level.bonus_purchase);
        extraRace.Init (level.bonus_races);
        noAds.Init (level.no_ads);
        vipMode.Init (level.vip_mode_unlock);
    }
}
