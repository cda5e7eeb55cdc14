/*
 * Shows the not-enough-currency popup for one currency. It sets the inline currency icon, writes
 * the amount into the title and shows the matching offers group; Close deactivates the popup.
 */
using UnityEngine;

public class BuyCurrencyPopup : MonoBehaviour
{
	[SerializeField]
	private GameObject hardOffers, softOffers;

	[SerializeField]
	private TextMesh currencyAmountTextMesh;
    public Material coin;
    public Material premium;

	public void Show(ShopManager.CurrencyType currencyType, int currencyAmount)
	{
        MeshRenderer textMeshRend= currencyAmountTextMesh.GetComponent<MeshRenderer>();
        // materials returns a copy of the array, so the edited array is assigned back. Slot 1 is
        // the material that the quad tag with material=1 draws as the icon.
        Material[] mats = textMeshRend.materials;
        switch (currencyType)
        {
            case ShopManager.CurrencyType.hard:
                mats[1] = premium;
                break;

            case ShopManager.CurrencyType.soft:
                mats[1] = coin;
                break;
        }
        textMeshRend.materials = mats;

        currencyAmountTextMesh.text = string.Format(Translations.Get("popupTitle_noCashUpgradeLeft"), currencyAmount) + "<quad material=1 size=55/>" + Translations.Get("popupTitle_noCashUpgradeRight");
		switch (currencyType)
		{
		case ShopManager.CurrencyType.hard:
			hardOffers.SetActive(true);
			softOffers.SetActive(false);
			break;

		case ShopManager.CurrencyType.soft:
			hardOffers.SetActive(false);
			softOffers.SetActive(true);
			break;
		}
		gameObject.SetActive(true);
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}

}
