/*
 * Drives one upgrade row in the shop: it builds a row of dot sprites for a car's upgrade steps of
 * one kind, and colours them as bought, affordable next or out of reach. The step count and prices
 * are read from InGameTSVManager, picked by buttonType, and the player's soft currency comes from
 * ShopManager. The dots are built on the first SetPagination call only, and later calls just swap
 * their sprites.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpgradeButton : Button {
    public ButtonType buttonType;

	public TextMesh priceText;
	public GameObject Inaccessible;
	public Transform paginationBox;
	public GameObject paginationPrefab;

	/// <summary>
	/// Lock(true) shows these objects and hides unlockObjects; Lock(false) does the reverse.
	/// </summary>
	public GameObject[] lockObjects;
	public GameObject[] unlockObjects;

	public Sprite buy;
	public Sprite canBuy;
	public Sprite notBuy;

	bool init;

	/// <summary>
	/// Dot renderers in left-to-right order, so index i-1 is upgrade step i.
	/// </summary>
	List<SpriteRenderer> pagination = new List<SpriteRenderer>();
	/// <summary>
	/// Added to the prefab's half width to give the distance between dot centres.
	/// </summary>
	public int margin = 10;

	public enum ButtonType
	{
		speed,
		acceleration,
		braking,
		steering,
		nitro
	}
	
	public void Lock(bool value)
	{
		for (int i = 0; i < lockObjects.Length; i++) {
			lockObjects [i].SetActive (value);
		}

		for (int i = 0; i < unlockObjects.Length; i++) {
			unlockObjects [i].SetActive (!value);
		}
	}

	/// <summary>
	/// Draws a blue cross 140 units across, centred on the button, so it can be placed in the
	/// editor.
	/// </summary>
	void OnDrawGizmos()
	{
		Gizmos.color = Color.blue;

        float size = 70f;
        Vector3 highOffset = transform.position + new Vector3(0, size, 0);
        Vector3 lowOffset = transform.position
							- new Vector3(0, size, 0);
        Vector3 lowOffset2 = transform.position - new Vector3(size, 0, 0);
		Vector3 highOffset2 = transform.position + new Vector3(size, 0, 0);
        Gizmos.DrawLine(highOffset, lowOffset);
        Gizmos.DrawLine(lowOffset2, highOffset2);
    }

	public void SetPagination(int carIndex, int upgradeLevel)
	{
		// The init flag keeps the dots from being built more than once, so their count is set by
		// the carIndex of the first call.
		if (!init) {
			pagination.Clear ();

			// extents.x is half the sprite's width, so offset is half a width plus the margin.
			float size = paginationPrefab.GetComponent<SpriteRenderer> ().bounds.extents.x;
			float offset = size + margin;

			float amount = CountUpgrade (carIndex);

			// Both branches give the same value, and amount is a float, so the row is centred for
			// odd and even counts alike: with 4 steps and offset 30, start is -2*30+15 = -45,
			// giving -45, -15, 15, 45; with 3 steps, start is -30, giving -30, 0, 30.
			float start = amount % 2 == 0 ? ((amount / 2) * offset * -1) + offset / 2  : ((amount / 2) * offset * -1) + offset/ 2;

			for (int i = 1; i <= amount; i++) {
				GameObject temp = Instantiate (paginationPrefab, Vector3.zero, Quaternion.identity, paginationBox);

				temp.transform.localPosition = new Vector3 (start + (offset * (i - 1)), 0f, 0f);
				temp.SetActive (true);

				pagination.Add (temp.GetComponent<SpriteRenderer> ());
			}

			init = true;
		}

		// For example, at upgradeLevel 2 with 5 steps, dots 1 and 2 show buy, dot 3 shows canBuy
		// if CountCost(carIndex, 2) is within the soft money, and dots 4 and 5 show notBuy.
		for (int i = 1; i <= CountUpgrade (carIndex); i++) {
			if (upgradeLevel >= i) {
				pagination [i-1].sprite = buy;
			} else if (i == upgradeLevel+1 && CountCost (carIndex, i-1) <= ShopManager.instance.GetMoney (ShopManager.CurrencyType.soft)) {
				pagination [i - 1].sprite = canBuy;
			} else
				pagination [i - 1].sprite = notBuy;
		}
	}

	public int CountUpgrade(int carIndex)
	{
		switch (buttonType) {
		case ButtonType.speed:
			return InGameTSVManager.instance.GetSpeedUpgradesCount (carIndex);
		case ButtonType.acceleration:
			return InGameTSVManager.instance.GetAccelerationUpgradesCount (carIndex);
		case ButtonType.braking:
			return InGameTSVManager.instance.GetBrakingUpgradesCount (carIndex);
		case ButtonType.steering:
			return InGameTSVManager.instance.GetSteeringUpgradesCount (carIndex);
		case ButtonType.nitro:
			return InGameTSVManager.instance.GetNitroUpgradesCount (carIndex);
		default:
			return InGameTSVManager.instance.GetAccelerationUpgradesCount (carIndex);
		}
	}

	/// <summary>
	/// level is zero-based here, matching the i-1 passed by SetPagination.
	/// </summary>
	public int CountCost (int carIndex, int level)
	{
		switch (buttonType) {
		case ButtonType.speed:
			return InGameTSVManager.instance.GetSpeedUpgradePrice (carIndex, level);
		case ButtonType.acceleration:
			return InGameTSVManager.instance.GetAccelerationUpgradePrice (carIndex, level);
		case ButtonType.braking:
			return InGameTSVManager.instance.GetBrakingUpgradePrice (carIndex, level);
		case ButtonType.steering:
			return InGameTSVManager.instance.GetSteeringUpgradePrice (carIndex, level);
		case ButtonType.nitro:
			return InGameTSVManager.instance.GetNitroUpgradePrice (carIndex, level);
		default:
			return InGameTSVManager.instance.GetSpeedUpgradePrice (carIndex, level);
		}
	}
}
