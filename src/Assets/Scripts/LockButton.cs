using UnityEngine;

// A Touchable that is either available (owned, free) or locked behind a price; the price label shows only while it is locked.
public class LockButton : Touchable
{
	public int price;

	public TextMesh priceText;

	[System.NonSerialized]
	public bool available;

	public void SetAvailable(bool available)
	{
		this.available = available;

		if (priceText != null)
		{
			priceText.text = price.ToString();
			priceText.gameObject.SetActive(!available);
		}
	}
}
