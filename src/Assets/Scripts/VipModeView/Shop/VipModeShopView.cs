/*
 * On enable, writes the player's VIP point total into a localized label and fills one group view
 * per VIP level.
 */
using UnityEngine;

public class VipModeShopView : MonoBehaviour {
    public LocalizedLabel amount;

    public VipModeGroupView[] levels;

    private void OnEnable () {
        amount.localizationParams = new string[] { ShopManager.instance.GetVip ().ToString () };
        amount.Refresh ();

        var list = InGameTSVManager.instance.GetAllVipModeLevel ();
        // Entry 0 of the level list is skipped and list[i] goes to levels[i - 1], so levels needs
        // Count - 1 entries.
        for (int i = 1; i < list.Count; i++) {
            levels[i - 1].Init (list[i]);
        }
    }
}
