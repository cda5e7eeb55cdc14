/*
 * Builds the in-game shop screen. A singleton, each time it is enabled, picks a tab, fills a
 * horizontally scrolling container with one card per matching shop item, and rebuilds that tab
 * after each purchase. Every tab builder follows the same order: RefreshMenu clears the container
 * and resets the scroll limit, the products list is filtered by bookmark and availability, and
 * cards are cloned from a prefab and laid out left to right around the centre. Each builder then
 * sets the empty-box marker and the swipe controller's minimum X. Static helpers read and write
 * PlayerPrefs for the shop start time, purchase count and tutorial progress, and select soft or
 * hard currency offers from the full item table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShopControllerNew : MonoBehaviour
{
	private void Awake()
	{
		// Gives static access to the controller; the last instance to run Awake overwrites it.
		ShopControllerNew.instance = this;
	}

	/// <summary>
	/// Runs every time the shop opens. The purchase handler is subscribed here and removed in
	/// OnDisable, so each opening adds one subscription and each closing removes it.
	/// </summary>
	private void OnEnable()
	{
		MenuController.instance.menuTutorialController.HideShopBlend();
		ShopManager.purchaseSuccess += this.Refresh;
		this.timeInit = ShopControllerNew.GetTimeInit();
		// Items set in the Inspector are kept. Only a null or empty list is replaced by the full
		// table from the TSV manager, and that table is then kept across later openings.
		if (this.products == null || this.products.Count == 0)
		{
			this.products = InGameTSVManager.instance.GetAllItemsShop();
		}
		// The visible width in world units is the distance between the bottom-left and
		// bottom-right viewport corners on the near clip plane. GetOffset and GetOffsetScroll
		// divide it by card widths to get how many cards fit.
		Vector3 left = this.CameraUI.ViewportToWorldPoint(new Vector3(0f, 0f, this.CameraUI.nearClipPlane));
		Vector3 right = this.CameraUI.ViewportToWorldPoint(new Vector3(1f, 0f, this.CameraUI.nearClipPlane));
		this.screenWidth = Vector3.Distance(left, right);
		// When tutorial progress is 2 (the ShowTutorial test) the case tab is opened. Otherwise
		// special offers are tried first, and soft currency is the fallback when there are none.
		if (PlayerPrefs.GetInt("MenuTutorialProgress", 0) == 2)
		{
			MenuController.instance.menuTutorialController.HideShopBlenda();
			this.CaseClick();
		}
		else
		{
			this.SpecialOffersOrMonayMoneyClick();
			if (this.emptyBox.activeSelf)
			{
				this.MoneyClick();
			}
		}
	}

	/// <summary>
	/// Shows special offers and falls back to the soft-currency tab when the filter left no card,
	/// which shows as an active emptyBox.
	/// </summary>
	public void SpecialOffersOrMonayMoneyClick()
	{
		this.SpecialOffersClick();
		if (this.emptyBox.activeSelf)
		{
			this.MoneyClick();
		}
	}

	/// <summary>
	/// Counts completed purchases in PlayerPrefs; the counter starts at 0 and nothing here resets
	/// it.
	/// </summary>
	public static void NewPurchase()
	{
		PlayerPrefs.SetInt(prefsDataCountBuy, PlayerPrefs.GetInt(prefsDataCountBuy, 0) + 1);
	}

	public static int GetCountPurchese()
	{
		return PlayerPrefs.GetInt(prefsDataCountBuy, 0);
	}

	public static bool ShowTutorial()
	{
		return PlayerPrefs.GetInt("MenuTutorialProgress", 0) == 2;
	}

	/// <summary>
	/// menuCaseRunning is cleared on every call, while the case tutorial completion and the
	/// endTutorial event happen only when tutorial progress is 2.
	/// </summary>
	public static void FinishShopTutorial()
	{
		Global.menuCaseRunning = false;
		if (ShopControllerNew.ShowTutorial())
		{
			MenuTutorialControler.FinishCaseTutorial();
			Global.FinisShopTutorial = true;
			if (ShopControllerNew.endTutorial != null)
			{
				ShopControllerNew.endTutorial();
			}
		}
	}

	/// <summary>
	/// Raises the static event only when something is subscribed; with no subscriber the call does
	/// nothing.
	/// </summary>
	public static void InitItem()
	{
		if (ShopControllerNew.initItem != null)
		{
			ShopControllerNew.initItem();
		}
	}

	/// <summary>
	/// The first call finds the default value, stores the current local time and returns it. Later
	/// calls parse that stored value back, so the shop start time stays fixed across sessions, and
	/// items are passed it for availability, novelty and case checks.
	/// </summary>
	public static DateTime GetTimeInit()
	{
		string saved = PlayerPrefs.GetString("_TimeInitShop", "1980-01-01 00:00:00");
		DateTime dateTime;
		if (saved == "1980-01-01 00:00:00")
		{
			dateTime = DateTime.Now;
			PlayerPrefs.SetString("_TimeInitShop", dateTime.ToString(prefsDataTimeFormat));
		}
		else
		{
			// Parsed with the same format string that wrote it; a null provider means the current
			// culture is used.
			dateTime = DateTime.ParseExact(saved, prefsDataTimeFormat, null);
		}
		return dateTime;
	}

	/// <summary>
	/// True when at least one special-pack item reports itself new relative to the shop start time.
	/// </summary>
	public static bool IsNewSpecialPack()
	{
		return (from x in InGameTSVManager.instance.GetAllItemsShop()
		where x.isNew(ShopControllerNew.GetTimeInit()) && x.shop_bookmark == ShopItemTabs.special_pack
		select x).Count() > 0;
	}

	private void OnDisable()
	{
		ShopManager.purchaseSuccess -= this.Refresh;
		this.tutorialBack.SetActive(false);
	}

	/// <summary>
	/// Same pattern as InitItem: buyItem is invoked only when it has subscribers.
	/// </summary>
	public static void BuyAction()
	{
		if (ShopControllerNew.buyItem != null)
		{
			ShopControllerNew.buyItem();
		}
	}

	/// <summary>
	/// Handler for purchaseSuccess; the string argument is ignored. It rebuilds whichever tab was
	/// last shown so the cards reflect the purchase. ShopItemController also calls it when a timed
	/// pack expires.
	/// </summary>
	public void Refresh(string str = null)
	{
		this.RefreshMenu(this.targetTabs);
		switch (this.targetTabs)
		{
		case ShopItemTabs.soft:
			this.MoneyClick();
			return;
		case ShopItemTabs.hard:
			this.GemesClick();
			return;
		case ShopItemTabs.special_pack:
			this.SpecialOffersClick();
			return;
		case ShopItemTabs.casePack:
			this.CaseClick();
			return;
		case ShopItemTabs.vip:
			this.VipClick();
			return;
		default:
			return;
		}
	}

	/// <summary>
	/// Clears the container, shows only the background that matches the tab and remembers the tab
	/// for Refresh. Each tab builder calls it before adding cards.
	/// </summary>
	public void RefreshMenu(ShopItemTabs tabs)
	{
		this.CleanContainer();
		this.specialOffers.SetActive(tabs == ShopItemTabs.special_pack);
		this.money.SetActive(tabs == ShopItemTabs.soft);
		this.gemes.SetActive(tabs == ShopItemTabs.hard);
		this.casePack.SetActive(tabs == ShopItemTabs.casePack);
		this.vip.SetActive(tabs == ShopItemTabs.vip);
		this.targetTabs = tabs;
	}

	/// <summary>
	/// True while a drag is in progress, between the swipe controller's OnBeginDrag and OnEndDrag.
	/// </summary>
	public bool IsMove()
	{
		return this.swipeController.move;
	}

	public void CleanContainer()
	{
		// The child count is read once, and Destroy is deferred to the end of the frame, so
		// GetChild(i) stays valid throughout the loop. Resetting minX to 0 and the position to
		// zero lets each builder subtract its own scroll range from a clean start.
		int childCount = this.container.transform.childCount;
		for (int i = 0; i < childCount; i++)
		{
			UnityEngine.Object.Destroy(this.container.transform.GetChild(i).gameObject);
		}
		this.swipeController.minX = 0f;
		this.container.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// True when any special-pack item is available at the shop start time. It checks the full
	/// table, not the controller's products list.
	/// </summary>
	public static bool SpecialOffersAvailable()
	{
		return (from x in InGameTSVManager.instance.GetAllItemsShop()
		where x.shop_bookmark == ShopItemTabs.special_pack && x.IsAvailable(ShopControllerNew.GetTimeInit())
		select x).Count() > 0;
	}

	public void SpecialOffersClick()
	{
		this.RefreshMenu(ShopItemTabs.special_pack);
		// Width left over after fitting whole 5-item cards, truncated to an integer. With a screen
		// width of 10 and a card width plus margin of 3 it is 1, so with two or more offers every
		// card shifts left by 0.5.
		float spareWidth = (int)(this.screenWidth % (this.specialPack5itemsPattern.GetComponent<ShopItemController>().sizeBox.x + this.margin));
		int index = 0;
		ShopItemParameters[] offers = (from x in this.products
		where x.shop_bookmark == ShopItemTabs.special_pack && x.IsAvailable(this.timeInit)
		select x).ToArray();
		float shift = 0f;
		foreach (ShopItemParameters item in offers)
		{
			// Packs with five items use the larger 5-item prefab; any other count uses the 3-item
			// prefab.
			GameObject pattern = (item.GetItems() == 5) ? this.specialPack5itemsPattern : this.specialPack3itemsPattern;
			GameObject card = UnityEngine.Object.Instantiate<GameObject>(pattern, Vector3.zero, Quaternion.identity, this.container.transform);
			Vector2 sizeBox = card.GetComponent<ShopItemController>().sizeBox;
			shift = ((offers.Count() > 1) ? (spareWidth / 2f) : 0f);
			// Cards step right by width plus margin, and the whole row moves left by GetOffset so
			// the visible cards sit centred on the container origin.
			card.transform.localPosition = new Vector3(index * (sizeBox.x + this.margin) - this.GetOffset(pattern, offers.Count(), 0f) - shift, 0f, 0f);
			card.GetComponent<ShopItemController>().Init(item);
			card.SetActive(true);
			index++;
		}
		this.emptyBox.SetActive(offers.Count() == 0);
		if (offers.Count() > 1)
		{
			// The scroll range comes from the 5-item width and is reduced by the spare width.
			// Because shift equals spareWidth / 2, minX ends at spareWidth minus the overflow.
			this.swipeController.minX -= this.GetOffsetScroll(this.specialPack5itemsPattern, offers.Count(), 0f) - shift - spareWidth / 2f;
		}
		else
		{
			shift = 0f;
		}
	}

	public void MoneyClick()
	{
		this.RefreshMenu(ShopItemTabs.soft);
		int index = 0;
		ShopItemParameters[] offers = (from x in this.products
		where x.shop_bookmark == ShopItemTabs.soft && x.IsAvailable(this.timeInit)
		select x).ToArray();
		foreach (ShopItemParameters item in offers)
		{
			GameObject card = UnityEngine.Object.Instantiate<GameObject>(this.standardPattern, Vector3.zero, Quaternion.identity, this.container.transform);
			Vector2 sizeBox = card.GetComponent<ShopItemController>().sizeBox;
			card.transform.localPosition = new Vector3(index * (sizeBox.x + this.margin) - this.GetOffset(this.standardPattern, offers.Count(), 0f), 0f, 0f);
			card.GetComponent<ShopItemController>().Init(item);
			card.SetActive(true);
			index++;
		}
		this.emptyBox.SetActive(offers.Count() == 0);
		// Lets the row be dragged left by the width of the cards that do not fit; it stays 0 when
		// all of them fit.
		this.swipeController.minX -= this.GetOffsetScroll(this.standardPattern, offers.Count(), 0f);
	}

	/// <summary>
	/// Returns soft-currency packs worth at least minValue, smallest first, capped at limit. When
	/// fewer than two qualify, the minimum is dropped and all available soft packs are returned
	/// largest first. For example, with minValue 5000 and only one pack at or above it, the caller
	/// gets every soft pack in descending order.
	/// </summary>
	public static ShopItemParameters[] GetMoneyOffer(int minValue, int limit = 999)
	{
		List<ShopItemParameters> allItemsShop = InGameTSVManager.instance.GetAllItemsShop();
		ShopItemParameters[] offers = (from x in allItemsShop
		orderby x.GetSoft()
		select x).Where(delegate(ShopItemParameters x)
		{
			return x.shop_bookmark == ShopItemTabs.soft && x.GetSoft() >= minValue && x.IsAvailable(ShopControllerNew.GetTimeInit());
		}).Take(limit).ToArray();
		if (offers.Count() < 2)
		{
			offers = (from x in allItemsShop
			orderby x.GetSoft() descending
			select x).Where(delegate(ShopItemParameters x)
			{
				return x.shop_bookmark == ShopItemTabs.soft && x.IsAvailable(ShopControllerNew.GetTimeInit());
			}).Take(limit).ToArray();
		}
		return offers;
	}

	/// <summary>
	/// Same selection as GetMoneyOffer, but for hard-currency packs and their hard amount.
	/// </summary>
	public static ShopItemParameters[] GetGamesOffer(int minValue, int limit = 999)
	{
		List<ShopItemParameters> allItemsShop = InGameTSVManager.instance.GetAllItemsShop();
		ShopItemParameters[] offers = (from x in allItemsShop
		orderby x.GetHard()
		select x).Where(delegate(ShopItemParameters x)
		{
			return x.shop_bookmark == ShopItemTabs.hard && x.GetHard() >= minValue && x.IsAvailable(ShopControllerNew.GetTimeInit());
		}).Take(limit).ToArray();
		if (offers.Count() < 2)
		{
			offers = (from x in allItemsShop
			orderby x.GetHard() descending
			select x).Where(delegate(ShopItemParameters x)
			{
				return x.shop_bookmark == ShopItemTabs.hard && x.IsAvailable(ShopControllerNew.GetTimeInit());
			}).Take(limit).ToArray();
		}
		return offers;
	}

	/// <summary>
	/// First item whose bundleID matches, or null when none does.
	/// </summary>
	public static ShopItemParameters GetBundle(string bundle)
	{
		List<ShopItemParameters> allItemsShop = InGameTSVManager.instance.GetAllItemsShop();
		return (from x in allItemsShop
		where x.bundleID == bundle
		select x).FirstOrDefault();
	}

	/// <summary>
	/// Distance to shift a row left so it is centred. visible is how many whole cards fit the
	/// screen, capped at countElement, and the result is (visible - 1) * step / 2. With a screen of
	/// 10, a step of 3 and five cards, visible is 3 and the offset is 3, which puts the first three
	/// cards at -3, 0 and 3. One visible card gives 0.
	/// </summary>
	public float GetOffset(GameObject prefab, int countElement, float bonusMargin = 0f)
	{
		int visible = (int)(this.screenWidth / (prefab.GetComponent<ShopItemController>().sizeBox.x + this.margin + bonusMargin));
		if (countElement < visible)
		{
			visible = countElement;
		}
		float step = prefab.GetComponent<ShopItemController>().sizeBox.x + this.margin + bonusMargin;
		float offset = visible * step / 2f - step / 2f;
		float result;
		if (visible == 1)
		{
			result = 0f;
		}
		else
		{
			result = offset;
		}
		return result;
	}

	/// <summary>
	/// How far the row must be draggable to reach the last card: (countElement - visible) * step,
	/// clamped at 0. Five cards of step 3 with three visible give 6; three or fewer give 0.
	/// </summary>
	public float GetOffsetScroll(GameObject prefab, int countElement, float bonusMargin = 0f)
	{
		int visible = (int)(this.screenWidth / (prefab.GetComponent<ShopItemController>().sizeBox.x + this.margin + bonusMargin));
		float step = prefab.GetComponent<ShopItemController>().sizeBox.x + this.margin + bonusMargin;
		float overflow = countElement * step - visible * step;
		float result;
		if (overflow > 0f)
		{
			result = overflow;
		}
		else
		{
			result = 0f;
		}
		return result;
	}

	public void GemesClick()
	{
		this.RefreshMenu(ShopItemTabs.hard);
		int index = 0;
		ShopItemParameters[] offers = (from x in this.products
		where x.shop_bookmark == ShopItemTabs.hard && x.IsAvailable(this.timeInit)
		select x).ToArray();
		foreach (ShopItemParameters item in offers)
		{
			GameObject card = UnityEngine.Object.Instantiate<GameObject>(this.standardPattern, Vector3.zero, Quaternion.identity, this.container.transform);
			Vector2 sizeBox = card.GetComponent<ShopItemController>().sizeBox;
			card.transform.localPosition = new Vector3(index * (sizeBox.x + this.margin) - this.GetOffset(this.standardPattern, offers.Count(), 0f), 0f, 0f);
			card.GetComponent<ShopItemController>().Init(item);
			card.SetActive(true);
			index++;
		}
		this.emptyBox.SetActive(offers.Count() == 0);
		this.swipeController.minX -= this.GetOffsetScroll(this.standardPattern, offers.Count(), 0f);
	}

	/// <summary>
	/// Filters with ShowCase instead of IsAvailable and reads the start time from PlayerPrefs
	/// directly. Cards whose bundleID is "0" use the normal case prefab and others use the premium
	/// one. The scroll range is computed from the normal case width.
	/// </summary>
	public void CaseClick()
	{
		this.RefreshMenu(ShopItemTabs.casePack);
		int index = 0;
		ShopItemParameters[] offers = (from x in this.products
		where x.shop_bookmark == ShopItemTabs.casePack && x.ShowCase(ShopControllerNew.GetTimeInit())
		select x).ToArray();
		foreach (ShopItemParameters item in offers)
		{
			GameObject pattern = (item.bundleID == "0") ? this.casePattern : this.casePremiumPattern;
			GameObject card = UnityEngine.Object.Instantiate<GameObject>(pattern, Vector3.zero, Quaternion.identity, this.container.transform);
			Vector2 sizeBox = card.GetComponent<ShopItemController>().sizeBox;
			card.transform.localPosition = new Vector3(index * (sizeBox.x + this.margin) - this.GetOffset(pattern, offers.Count(), 0f), 0f, 0f);
			card.GetComponent<ShopItemController>().Init(item);
			card.SetActive(true);
			index++;
		}
		this.emptyBox.SetActive(offers.Count() == 0);
		this.swipeController.minX -= this.GetOffsetScroll(this.casePattern, offers.Count(), 0f);
	}

	/// <summary>
	/// The VIP tab always shows one card at the origin and hides the empty box. minX stays at 0
	/// from CleanContainer, so this tab cannot scroll left.
	/// </summary>
	public void VipClick()
	{
		this.RefreshMenu(ShopItemTabs.vip);
		GameObject card = UnityEngine.Object.Instantiate<GameObject>(this.vipModePattern, Vector3.zero, Quaternion.identity, this.container.transform);
		card.transform.localPosition = Vector3.zero;
		card.SetActive(true);
		this.emptyBox.SetActive(false);
	}

	public static ShopControllerNew instance;

	/// <summary>
	/// Shop items that the tab builders filter; filled from the TSV table on the first enable when
	/// empty.
	/// </summary>
	[SerializeField]
	private List<ShopItemParameters> products;

	[Header("Menu background")]
	public GameObject specialOffers;

	public GameObject money;

	public GameObject gemes;

	public GameObject casePack;

	public GameObject vip;

	[Header("Items")]
	public GameObject container;

	public GameObject specialPack5itemsPattern;

	public GameObject specialPack3itemsPattern;

	public GameObject casePremiumPattern;

	public GameObject casePattern;

	public GameObject standardPattern;

	public GameObject vipModePattern;

	[Header("Background")]
	public ShopItemSprite[] spritesBackground;

	[Header("Sprites")]
	public Sprite vipSprite;

	public Sprite caseNormal;

	public Sprite casePremium;

	[Header("Other")]
	public float margin;

	public ShopControllerSwipe swipeController;

	/// <summary>
	/// Shop start time cached at each enable and passed to items for availability checks.
	/// </summary>
	public DateTime timeInit;

	public Camera CameraUI;

	/// <summary>
	/// Static events raised by BuyAction, FinishShopTutorial and InitItem.
	/// </summary>
	public static Action buyItem;

	public static Action endTutorial;

	public static Action initItem;

	public GameObject tutorialBack;

	/// <summary>
	/// Tab last built through RefreshMenu; Refresh uses it to rebuild after a purchase.
	/// </summary>
	private ShopItemTabs targetTabs;

	private const string prefsDataTimeFormat = "yyyy-MM-dd HH:mm:ss";

	private const string prefsDataCountBuy = "_prefsDataCountBuy";

	/// <summary>
	/// Visible width in world units set in OnEnable; it is 0 before the first enable.
	/// </summary>
	private float screenWidth;

	/// <summary>
	/// Each builder shows this when no card matched; OnEnable and SpecialOffersOrMonayMoneyClick
	/// check it to fall back to soft currency.
	/// </summary>
	public GameObject emptyBox;
}
