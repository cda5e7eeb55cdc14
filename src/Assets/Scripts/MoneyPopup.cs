/*
 * Activates exactly one of the serialized currency objects and deactivates the others, so only the
 * icon for the given currency is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyPopup : MonoBehaviour {
    [SerializeField]
    GameObject[] _Currencies;
    
    protected void SetCurrency(ShopManager.CurrencyType type)
    {
        // The object at index i is shown only when i equals the enum's integer value. The array
        // order must therefore follow the ShopManager.CurrencyType order.
        for (int i = 0; i < _Currencies.Length; i++)
            _Currencies[i].SetActive(i == (int)type);
    }
}
