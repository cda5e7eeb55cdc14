using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the player's soft and hard currency balances as text with thousands separators. While
/// enabled it redraws both after each shop purchase; UpdateCurrency lets callers redraw just one of
/// them.
/// </summary>
public class CurrencyPanel : MonoBehaviour
{
    [SerializeField]
    private TextMesh _SoftText;
    [SerializeField]
    private TextMesh _HardText;

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Subscribing only while enabled means a hidden panel is not updated; it refreshes on the next
    /// purchase or UpdateCurrency call.
    /// </summary>
    void OnEnable()
    {
        ShopControllerNew.buyItem += Refresh;
    }

    void OnDisable()
    {
        ShopControllerNew.buyItem -= Refresh;
    }

    private void Refresh()
    {
        // The "N0" format adds group separators and no decimals; 12345 shows as 12,345 with an
        // English culture.
        _SoftText.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft).ToString("N0");
        _HardText.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard).ToString("N0");
    }

    public enum CurrencyToUpdate
    {
        soft,
        hard,
        both,
    }

    public void UpdateCurrency(CurrencyToUpdate currToUpdate)
    {
        // soft and both update the soft text; hard and both update the hard text.
        if (currToUpdate != CurrencyToUpdate.hard)
        {
            _SoftText.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft).ToString("N0");
        }
        if (currToUpdate != CurrencyToUpdate.soft)
        {
            _HardText.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard).ToString("N0");
        }
    }
}
