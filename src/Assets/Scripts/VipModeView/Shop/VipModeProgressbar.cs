/*
 * Draws one VIP level's marker: the icon and index colour show whether the player's VIP points
 * reach this level's cap, the label shows the cap, and a bar scaled on x shows progress toward it.
 */
using UnityEngine;

public class VipModeProgressbar : MonoBehaviour {
    public Sprite available, unavailable;
    public Color availableColor, unavailableColor;
    public SpriteRenderer icon;

    public GameObject scale;

    public TextMesh amount, index;

    public int vipModeLevel;

    private void OnEnable () {

        // vipModeLevel must be at least 1, because the previous level is read as well.
        VipModeLevel previousLevel = InGameTSVManager.instance.GetVipModeLevel (vipModeLevel - 1);
        VipModeLevel activeLevel = InGameTSVManager.instance.GetVipModeLevel (vipModeLevel);

        icon.sprite = ShopManager.instance.GetVip () < activeLevel.vip_cap ? unavailable : available;
        index.color = ShopManager.instance.GetVip () < activeLevel.vip_cap ? unavailableColor : availableColor;

        amount.text = activeLevel.vip_cap.ToString ("N0");

        var lenght = 0f;
        // The bar stays empty unless the points exceed the previous cap; otherwise it fills to
        // points divided by this cap, clamped. With caps 100 and 500, 300 points gives 0.6 and 600
        // points gives 1.
        if (ShopManager.instance.GetVip () > previousLevel.vip_cap) {
            lenght = Mathf.Clamp ((float) ShopManager.instance.GetVip () / activeLevel.vip_cap, 0f, 1f);
        }

        scale.transform.localScale = new Vector3 (lenght, 1, 1);
    }
}
