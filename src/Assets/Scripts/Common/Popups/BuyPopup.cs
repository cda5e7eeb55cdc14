/*
 * Confirmation popup. ShowPopup stores the buy and cancel callbacks, shows the icon for the
 * currency, writes the text and price, and activates the popup. Buy or Cancel runs the matching
 * callback if one is set, then hides the popup.
 */
using UnityEngine;
using System;

public class BuyPopup : MonoBehaviour
{
	[SerializeField]
	private TextMesh pricesTextMesh;

	[SerializeField]
	private TextMesh buyTextMesh;

	[SerializeField]
	private GameObject hard, soft;

	/// <summary>
	/// Kept until the next ShowPopup replaces them.
	/// </summary>
	private Action OnBuy, OnCancel;

	public void ShowPopup(string buyText, Action _OnBuy, Action _OnCancel, ShopManager.CurrencyType currencyType, int currencyAmount)
	{
		OnBuy = _OnBuy;
		OnCancel = _OnCancel;

		switch (currencyType)
		{
		case ShopManager.CurrencyType.hard:
			hard.SetActive(true);
			soft.SetActive(false);
			break;

		case ShopManager.CurrencyType.soft:
			hard.SetActive(false);
			soft.SetActive(true);
			break;
		}

		buyTextMesh.text = buyText;
		pricesTextMesh.text = currencyAmount.ToString();

		gameObject.SetActive(true);
	}

	public void Buy()
	{
		if (OnBuy != null)
			OnBuy();
		Hide();
	}

	public void Cancel()
	{
		if (OnCancel != null)
			OnCancel();
		Hide();
	}

	private void Hide()
	{
		gameObject.SetActive(false);
	}
}
