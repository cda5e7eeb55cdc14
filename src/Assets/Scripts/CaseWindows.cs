using System.Collections.Generic;
using UnityEngine;

// The case-opening window. A case (lootbox_system row) holds prizes (prize_lootbox_system rows); opening it draws one prize from
// each prize group (prize_grap_id), weighted by drop_chance. The case stays pending in CaseManager until the prizes are claimed,
// so a case that was bought or won but not claimed opens again at the next menu start (MenuController.Start).
public class CaseWindows : MonoBehaviour
{
	public GameObject normalCase;
	public GameObject premiumCase;

	public TextMesh[] prizeAmounts;
	public SpriteRenderer[] prizeIcons;

	[System.NonSerialized]
	public bool isShown;

	List<CasePrize> prizes = new List<CasePrize>();

	// Opens the pending case, if there is one.
	public void TryShowCaseWindows()
	{
		if (CaseManager.isAvailableCase)
		{
			TryShowCaseWindows(CaseManager.availableCaseID);
		}
	}

	public void TryShowCaseWindows(int caseIndex)
	{
		if (isShown)
		{
			Claim();
		}

		CaseManager.availableCaseID = caseIndex;
		prizes = DrawPrizes(caseIndex);

		bool premium = InGameTSVManager.instance.GetBoxType(caseIndex) == 1;
		normalCase.SetActive(!premium);
		premiumCase.SetActive(premium);

		for (int i = 0; i < prizeAmounts.Length; i++)
		{
			bool used = i < prizes.Count;
			prizeAmounts[i].gameObject.SetActive(used);
			if (used)
			{
				prizeAmounts[i].text = PrizeText(prizes[i]);
			}
			if (i < prizeIcons.Length)
			{
				prizeIcons[i].gameObject.SetActive(used);
				if (used)
				{
					prizeIcons[i].sprite = PrizeIcon(prizes[i]);
				}
			}
		}

		isShown = true;
		gameObject.SetActive(true);
	}

	// Gives the drawn prizes, clears the pending case and closes the window.
	public void Claim()
	{
		if (!isShown)
		{
			return;
		}

		foreach (CasePrize prize in prizes)
		{
			Give(prize);
		}
		prizes.Clear();

		CaseManager.RemoveBoxID();
		PlayerPrefs.Save();

		if (MenuController.instance != null)
		{
			MenuController.instance.UpdateMoney();
		}

		isShown = false;
		gameObject.SetActive(false);
	}

	List<CasePrize> DrawPrizes(int caseIndex)
	{
		Dictionary<int, List<CasePrize>> groups = new Dictionary<int, List<CasePrize>>();
		List<int> order = new List<int>();
		foreach (int prizeId in InGameTSVManager.instance.GetPrizeid(caseIndex))
		{
			CasePrize prize = InGameTSVManager.instance.GetCasePrize(prizeId);
			if (!groups.ContainsKey(prize.prize_grap_id))
			{
				groups[prize.prize_grap_id] = new List<CasePrize>();
				order.Add(prize.prize_grap_id);
			}
			groups[prize.prize_grap_id].Add(prize);
		}

		List<CasePrize> drawn = new List<CasePrize>();
		foreach (int group in order)
		{
			drawn.Add(DrawOne(groups[group]));
		}
		return drawn;
	}

	static CasePrize DrawOne(List<CasePrize> group)
	{
		float total = 0f;
		foreach (CasePrize prize in group)
		{
			total += Mathf.Max(0f, prize.drop_chance);
		}
		if (total <= 0f)
		{
			return group[Random.Range(0, group.Count)];
		}

		float roll = Random.Range(0f, total);
		foreach (CasePrize prize in group)
		{
			roll -= Mathf.Max(0f, prize.drop_chance);
			if (roll < 0f)
			{
				return prize;
			}
		}
		return group[group.Count - 1];
	}

	// type_id follows ShopAmountType: a motorcycle (type_amount is the 1-based car model id, as in shop_bundle), soft, hard or VIP points.
	static void Give(CasePrize prize)
	{
		switch ((ShopAmountType)prize.type_id)
		{
			case ShopAmountType.motorcycle:
				int carIndex = prize.type_amount - 1;
				CarsData.carsInfo[carIndex].available = true;
				CarsData.carsInfo[carIndex].Save();
				break;
			case ShopAmountType.soft:
				ShopManager.instance.CreditBalance(prize.type_amount, ShopManager.CurrencyType.soft);
				break;
			case ShopAmountType.hard:
				ShopManager.instance.CreditBalance(prize.type_amount, ShopManager.CurrencyType.hard);
				break;
			case ShopAmountType.vip:
				ShopManager.instance.CreditBalance(prize.type_amount, ShopManager.CurrencyType.vip);
				break;
		}
	}

	static string PrizeText(CasePrize prize)
	{
		if ((ShopAmountType)prize.type_id == ShopAmountType.motorcycle)
		{
			return CarsData.instance.cars[prize.type_amount - 1].displayName;
		}
		if ((ShopAmountType)prize.type_id == ShopAmountType.vip)
		{
			return "+" + prize.type_amount.ToString("N0") + " P";
		}
		return prize.type_amount.ToString("N0");
	}

	static Sprite PrizeIcon(CasePrize prize)
	{
		switch ((ShopAmountType)prize.type_id)
		{
			case ShopAmountType.motorcycle:
				return SpriteManager.instance.GetCarSprite(prize.type_amount - 1);
			case ShopAmountType.hard:
				return SpriteManager.instance.hardIcon;
			case ShopAmountType.vip:
				return SpriteManager.instance.vipIcon;
			default:
				return SpriteManager.instance.softIcon;
		}
	}
}
