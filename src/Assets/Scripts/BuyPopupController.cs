/*
 * Shows a purchase prompt: sets the caption, writes the same digit-grouped price into every price
 * text, then applies the currency.
 */
using UnityEngine;

public class BuyPopupController : MoneyPopup
{
    public TextMesh buyText;
    [SerializeField]
    TextMesh[] pricesTexts;

    public void SetTexts(string buy, int price, ShopManager.CurrencyType type)
    {
        buyText.text = buy;
        for (int i = 0; i < pricesTexts.Length; i++)
        {
            pricesTexts[i].text = price.ToString("N0");
        }

        SetCurrency(type);
    }
}
