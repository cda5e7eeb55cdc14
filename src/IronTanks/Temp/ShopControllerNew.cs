using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShopControllerNew : MonoBehaviour
{
	private void Awake()
	{
		ShopControllerNew.instance = this;
	}

	private void OnEnable()
	{
		MenuController.instance.menuTutorialController.HideShopBlend();
		ShopManager.purchaseSuccess = (Action<string>)Delegate.Combine(ShopManager.purchaseSuccess, new Action<string>(this.Refresh));
		this.timeInit = ShopControllerNew.GetTimeInit();
		bool flag = this.products == null || this.products.Count == 0;
		if (flag)
		{
			this.products = InGameTSVManager.instance.GetAllItemsShop();
		}
		Vector3 a = this.CameraUI.ViewportToWorldPoint(new Vector3(0f, 0f, this.CameraUI.nearClipPlane));
		Vector3 b = this.CameraUI.ViewportToWorldPoint(new Vector3(1f, 0f, this.CameraUI.nearClipPlane));
		this.screenWidth = Vector3.Distance(a, b);
		int @int = PlayerPrefs.GetInt("MenuTutorialProgress", 0);
		bool flag2 = @int == 2;
		if (flag2)
		{
			MenuController.instance.menuTutorialController.HideShopBlenda();
			this.CaseClick();
		}
		else
		{
			this.SpecialOffersOrMonayMoneyClick();
			bool activeSelf = this.emptyBox.activeSelf;
			if (activeSelf)
			{
				this.MoneyClick();
			}
		}
	}

	public void SpecialOffersOrMonayMoneyClick()
	{
		this.SpecialOffersClick();
		bool activeSelf = this.emptyBox.activeSelf;
		if (activeSelf)
		{
			this.MoneyClick();
		}
	}

	public static void NewPurchase()
	{
		int num = PlayerPrefs.GetInt("_prefsDataCountBuy", 0) + 1;
		PlayerPrefs.SetInt("_prefsDataCountBuy", num);
	}

	public static int GetCountPurchese()
	{
		return PlayerPrefs.GetInt("_prefsDataCountBuy", 0);
	}

	public static bool ShowTutorial()
	{
		return PlayerPrefs.GetInt("MenuTutorialProgress", 0) == 2;
	}

	public static void FinishShopTutorial()
	{
		Global.menuCaseRunning = false;
		bool flag = ShopControllerNew.ShowTutorial();
		if (flag)
		{
			MenuTutorialControler.FinishCaseTutorial();
			Global.FinisShopTutorial = true;
			bool flag2 = ShopControllerNew.endTutorial != null;
			if (flag2)
			{
				ShopControllerNew.endTutorial();
			}
		}
	}

	public static void InitItem()
	{
		bool flag = ShopControllerNew.initItem != null;
		if (flag)
		{
			ShopControllerNew.initItem();
		}
	}

	public static DateTime GetTimeInit()
	{
		string @string = PlayerPrefs.GetString("_TimeInitShop", "1980-01-01 00:00:00");
		DateTime dateTime;
		bool flag = @string == "1980-01-01 00:00:00";
		if (flag)
		{
			dateTime = DateTime.Now;
			string value = dateTime.ToString("yyyy-MM-dd HH:mm:ss");
			PlayerPrefs.SetString("_TimeInitShop", value);
		}
		else
		{
			dateTime = DateTime.ParseExact(@string, "yyyy-MM-dd HH:mm:ss", null);
		}
		return dateTime;
	}

	public static bool IsNewSpecialPack()
	{
		return (from x in InGameTSVManager.instance.GetAllItemsShop()
		where x.isNew(ShopControllerNew.GetTimeInit()) && x.shop_bookmark == ShopItemTabs.special_pack
		select x).Count<ShopItemParameters>() > 0;
	}

	private void OnDisable()
	{
		ShopManager.purchaseSuccess = (Action<string>)Delegate.Remove(ShopManager.purchaseSuccess, new Action<string>(this.Refresh));
		this.tutorialBack.SetActive(false);
	}

	public static void BuyAction()
	{
		bool flag = ShopControllerNew.buyItem != null;
		if (flag)
		{
			ShopControllerNew.buyItem();
		}
	}

	public void Refresh(string str = null)
	{
		this.RefreshMenu(this.targetTabs);
		ShopItemTabs shopItemTabs = this.targetTabs;
		switch (shopItemTabs)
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

	public bool IsMove()
	{
		return this.swipeController.move;
	}

	public void CleanContainer()
	{
		int childCount = this.container.transform.childCount;
		for (int i = 0; i < childCount; i++)
		{
			UnityEngine.Object.Destroy(this.container.transform.GetChild(i).gameObject);
		}
		this.swipeController.minX = 0f;
		this.container.transform.localPosition = Vector3.zero;
	}

	public static bool SpecialOffersAvailable()
	{
		return (from x in InGameTSVManager.instance.GetAllItemsShop()
		where x.shop_bookmark == ShopItemTabs.special_pack && x.IsAvailable(ShopControllerNew.GetTimeInit())
		select x).Count<ShopItemParameters>() > 0;
	}

	public void SpecialOffersClick()
	{
		this.RefreshMenu(ShopItemTabs.special_pack);
		float num = (float)((int)(this.screenWidth % (this.specialPack5itemsPattern.GetComponent<ShopItemController>().sizeBox.x + this.margin)));
		int num2 = 0;
		ShopItemParameters[] array = (from x in this.products
		where x.shop_bookmark == ShopItemTabs.special_pack && x.IsAvailable(this.timeInit)
		select x).ToArray<ShopItemParameters>();
		float num3 = 0f;
		foreach (ShopItemParameters item in array)
		{
			GameObject gameObject = (item.GetItems() == 5) ? this.specialPack5itemsPattern : this.specialPack3itemsPattern;
			GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(gameObject, Vector3.zero, Quaternion.identity, this.container.transform);
			Vector2 sizeBox = gameObject2.GetComponent<ShopItemController>().sizeBox;
			num3 = ((array.Count<ShopItemParameters>() > 1) ? (num / 2f) : 0f);
			gameObject2.transform.localPosition = new Vector3((float)num2 * (sizeBox.x + this.margin) - this.GetOffset(gameObject, array.Count<ShopItemParameters>(), 0f) - num3, 0f, 0f);
			gameObject2.GetComponent<ShopItemController>().Init(item);
			gameObject2.SetActive(true);
			num2++;
		}
		this.emptyBox.SetActive(array.Count<ShopItemParameters>() == 0);
		bool flag = array.Count<ShopItemParameters>() > 1;
		if (flag)
		{
			this.swipeController.minX -= this.GetOffsetScroll(this.specialPack5itemsPattern, array.Count<ShopItemParameters>(), 0f) - num3 - num / 2f;
		}
		else
		{
			num3 = 0f;
		}
	}

	public void MoneyClick()
	{
		this.RefreshMenu(ShopItemTabs.soft);
		int num = 0;
		ShopItemParameters[] array = (from x in this.products
		where x.shop_bookmark == ShopItemTabs.soft && x.IsAvailable(this.timeInit)
		select x).ToArray<ShopItemParameters>();
		foreach (ShopItemParameters item in array)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.standardPattern, Vector3.zero, Quaternion.identity, this.container.transform);
			Vector2 sizeBox = gameObject.GetComponent<ShopItemController>().sizeBox;
			gameObject.transform.localPosition = new Vector3((float)num * (sizeBox.x + this.margin) - this.GetOffset(this.standardPattern, array.Count<ShopItemParameters>(), 0f), 0f, 0f);
			gameObject.GetComponent<ShopItemController>().Init(item);
			gameObject.SetActive(true);
			num++;
		}
		this.emptyBox.SetActive(array.Count<ShopItemParameters>() == 0);
		this.swipeController.minX -= this.GetOffsetScroll(this.standardPattern, array.Count<ShopItemParameters>(), 0f);
	}

	public static ShopItemParameters[] GetMoneyOffer(int minValue, int limit = 999)
	{
		List<ShopItemParameters> allItemsShop = InGameTSVManager.instance.GetAllItemsShop();
		ShopItemParameters[] array = (from x in allItemsShop
		orderby x.GetSoft()
		select x).Where(delegate(ShopItemParameters x)
		{
			ShopItemTabs shop_bookmark = x.shop_bookmark;
			return shop_bookmark == ShopItemTabs.soft && x.GetSoft() >= minValue && x.IsAvailable(ShopControllerNew.GetTimeInit());
		}).Take(limit).ToArray<ShopItemParameters>();
		bool flag = array.Count<ShopItemParameters>() < 2;
		if (flag)
		{
			array = (from x in allItemsShop
			orderby x.GetSoft() descending
			select x).Where(delegate(ShopItemParameters x)
			{
				ShopItemTabs shop_bookmark2 = x.shop_bookmark;
				return shop_bookmark2 == ShopItemTabs.soft && x.IsAvailable(ShopControllerNew.GetTimeInit());
			}).Take(limit).ToArray<ShopItemParameters>();
		}
		return array;
	}

	public static ShopItemParameters[] GetGamesOffer(int minValue, int limit = 999)
	{
		List<ShopItemParameters> allItemsShop = InGameTSVManager.instance.GetAllItemsShop();
		ShopItemParameters[] array = (from x in allItemsShop
		orderby x.GetHard()
		select x).Where(delegate(ShopItemParameters x)
		{
			ShopItemTabs shop_bookmark = x.shop_bookmark;
			return shop_bookmark == ShopItemTabs.hard && x.GetHard() >= minValue && x.IsAvailable(ShopControllerNew.GetTimeInit());
		}).Take(limit).ToArray<ShopItemParameters>();
		bool flag = array.Count<ShopItemParameters>() < 2;
		if (flag)
		{
			array = (from x in allItemsShop
			orderby x.GetHard() descending
			select x).Where(delegate(ShopItemParameters x)
			{
				ShopItemTabs shop_bookmark2 = x.shop_bookmark;
				return shop_bookmark2 == ShopItemTabs.hard && x.IsAvailable(ShopControllerNew.GetTimeInit());
			}).Take(limit).ToArray<ShopItemParameters>();
		}
		return array;
	}

	public static ShopItemParameters GetBundle(string bundle)
	{
		List<ShopItemParameters> allItemsShop = InGameTSVManager.instance.GetAllItemsShop();
		return (from x in allItemsShop
		where x.bundleID == bundle
		select x).FirstOrDefault<ShopItemParameters>();
	}

	public float GetOffset(GameObject prefab, int countElement, float bonusMargin = 0f)
	{
		int num = (int)(this.screenWidth / (prefab.GetComponent<ShopItemController>().sizeBox.x + this.margin + bonusMargin));
		bool flag = countElement < num;
		if (flag)
		{
			num = countElement;
		}
		float num2 = prefab.GetComponent<ShopItemController>().sizeBox.x + this.margin + bonusMargin;
		float num3 = (float)num * num2 / 2f - num2 / 2f;
		bool flag2 = num == 1;
		float result;
		if (flag2)
		{
			result = 0f;
		}
		else
		{
			result = num3;
		}
		return result;
	}

	public float GetOffsetScroll(GameObject prefab, int countElement, float bonusMargin = 0f)
	{
		int num = (int)(this.screenWidth / (prefab.GetComponent<ShopItemController>().sizeBox.x + this.margin + bonusMargin));
		float num2 = prefab.GetComponent<ShopItemController>().sizeBox.x + this.margin + bonusMargin;
		float result = (float)countElement * num2 - (float)num * num2;
		bool flag = result > 0f;
		float result2;
		if (flag)
		{
			result2 = result;
		}
		else
		{
			result2 = 0f;
		}
		return result2;
	}

	public void GemesClick()
	{
		this.RefreshMenu(ShopItemTabs.hard);
		int num = 0;
		ShopItemParameters[] array = (from x in this.products
		where x.shop_bookmark == ShopItemTabs.hard && x.IsAvailable(this.timeInit)
		select x).ToArray<ShopItemParameters>();
		foreach (ShopItemParameters item in array)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.standardPattern, Vector3.zero, Quaternion.identity, this.container.transform);
			Vector2 sizeBox = gameObject.GetComponent<ShopItemController>().sizeBox;
			gameObject.transform.localPosition = new Vector3((float)num * (sizeBox.x + this.margin) - this.GetOffset(this.standardPattern, array.Count<ShopItemParameters>(), 0f), 0f, 0f);
			gameObject.GetComponent<ShopItemController>().Init(item);
			gameObject.SetActive(true);
			num++;
		}
		this.emptyBox.SetActive(array.Count<ShopItemParameters>() == 0);
		this.swipeController.minX -= this.GetOffsetScroll(this.standardPattern, array.Count<ShopItemParameters>(), 0f);
	}

	public void CaseClick()
	{
		this.RefreshMenu(ShopItemTabs.casePack);
		int num = 0;
		ShopItemParameters[] array = (from x in this.products
		where x.shop_bookmark == ShopItemTabs.casePack && x.ShowCase(ShopControllerNew.GetTimeInit())
		select x).ToArray<ShopItemParameters>();
		foreach (ShopItemParameters item in array)
		{
			GameObject gameObject = (item.bundleID == "0") ? this.casePattern : this.casePremiumPattern;
			GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(gameObject, Vector3.zero, Quaternion.identity, this.container.transform);
			Vector2 sizeBox = gameObject2.GetComponent<ShopItemController>().sizeBox;
			gameObject2.transform.localPosition = new Vector3((float)num * (sizeBox.x + this.margin) - this.GetOffset(gameObject, array.Count<ShopItemParameters>(), 0f), 0f, 0f);
			gameObject2.GetComponent<ShopItemController>().Init(item);
			gameObject2.SetActive(true);
			num++;
		}
		this.emptyBox.SetActive(array.Count<ShopItemParameters>() == 0);
		this.swipeController.minX -= this.GetOffsetScroll(this.casePattern, array.Count<ShopItemParameters>(), 0f);
	}

	public void VipClick()
	{
		this.RefreshMenu(ShopItemTabs.vip);
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.vipModePattern, Vector3.zero, Quaternion.identity, this.container.transform);
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.SetActive(true);
		this.emptyBox.SetActive(false);
	}

	public static ShopControllerNew instance;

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

	public DateTime timeInit;

	public Camera CameraUI;

	public static Action buyItem;

	public static Action endTutorial;

	public static Action initItem;

	public GameObject tutorialBack;

	private ShopItemTabs targetTabs;

	private const string prefsDataTimeFormat = "yyyy-MM-dd HH:mm:ss";

	private const string prefsDataCountBuy = "_prefsDataCountBuy";

	private float screenWidth;

	public GameObject emptyBox;
}
