/*
 * Runs a garage screen where the player picks a vehicle from CarsData, previews and buys paint
 * colors and decals, buys stat upgrades and extra lives, and unlocks the vehicle itself. Enabling
 * the component starts StartGarage, which waits for InGameTSVManager data and then calls
 * SelectCar; SelectCar instantiates the vehicle prefab, applies its saved appearance and refreshes
 * every panel. Each purchase has a Try step that opens a MenuController confirm popup, or a
 * buy-money popup showing the shortfall. The confirm callback debits ShopManager, updates the
 * car's CarsData.carsInfo entry and saves it. Static selectedCarIndex and currentPurchaseType keep
 * the chosen vehicle and tab across enables, and static helpers read them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GarageController : MonoBehaviour
{
	/// <summary>
	/// The value of this enum decides which panel StartGarage and SelectCar reopen: upgrades,
	/// colors or decals. The tire value is never matched by any branch in this class.
	/// </summary>
	public enum PurchaseType: int
	{
		upgrade = 0, colors = 1, tire = 2, decals = 3
	}

	/// <summary>
	/// Groups the three objects that draw one tab button in its selected or unselected state.
	/// Select and Unselect toggle them in opposite ways, so exactly one text variant is visible
	/// after either call.
	/// </summary>
	[System.Serializable]
	public class GarageModeButton
	{
		public GameObject smallText;
		public GameObject bigText;
		public GameObject plain;

		public void Select()
		{
			smallText.SetActive (false);
			bigText.SetActive (true);
			plain.SetActive (true);
		}

		public void Unselect()
		{
			smallText.SetActive (true);
			bigText.SetActive (false);
			plain.SetActive (false);
		}
	}

	public GameObject decalsPanel;
	public GameObject upgrade;
	public GameObject buttonNext;
	public GameObject buttonPrevious;
	public GameObject purchaseBar;
	public GameObject buttonPlay;
	public GameObject buttonBuy;
	public GameObject lockedObject;
	public GameObject colorBorder;
	public GameObject colors;

	public GarageModeButton buttonTiresSelected;
	public GarageModeButton buttonColorsSelected;
	public GarageModeButton buttonUpgradeSelected;

	public ColorButton[] colorButtons;
	
	public SpriteRenderer SR_DecalColor;
    public SpriteRenderer SR_Decal;

    public UpgradeButton buttonSpeedUpgrade;
    public UpgradeButton buttonAccelerationUpgrade;
    public UpgradeButton buttonBrakingUpgrade;
    public UpgradeButton buttonSteeringUpgrade;
    public UpgradeButton buttonNitroUpgrade;

    public StatisticBar barSpeed;
    public StatisticBar barAcceleration;
    public StatisticBar barBraking;
    public StatisticBar barSteering;
    public StatisticBar barNitro;

    public TextMesh carPrice;
    public TextMesh carPricePremium;

    public float buttonDistance;
    

	/// <summary>
	/// The GarageCar instance spawned for the current vehicle. SelectCar destroys it and replaces
	/// it on each switch, and every color and decal method writes to its material.
	/// </summary>
	GarageCar selectedCar;

	/// <summary>
	/// Indices that are being previewed right now. They can point at colors or decals the player
	/// does not own yet.
	/// </summary>
	int selectedColorIndex;
	int selectedDecalIndex;
	int selectedDecalColorIndex;

	/// <summary>
	/// The last committed decal and color. SelectLastDecal and SelectLastColor fall back to these,
	/// and only if the car owns them, when a preview is cancelled or abandoned.
	/// </summary>
	int currentDecal;
	int currentColor;

    /// <summary>
    /// Remembered between BuyColor(ColorButton) opening the popup and the parameterless BuyColor
    /// confirm callback, which has no argument to carry it.
    /// </summary>
    ColorButton colorToBuy;
    DecalButton decalToBuy;

    public GameObject carsObject;
	/// <summary>
	/// Static so that static members such as GetOverall and CurrentCarInfo can read it. SelectCar
	/// writes it and also stores it in the "car" PlayerPrefs key.
	/// </summary>
	public static int selectedCarIndex= 0;
    public GameObject padlock;
    public Transform carCamera;
	public TextMesh carDisplayName;
    public GameObject decalLock;
    public TextMesh decalPrice;

	/// <summary>
	/// Static, so when the garage is enabled again it reopens on the tab that was last shown.
	/// </summary>
	public static PurchaseType currentPurchaseType;



    #region Custom Garage car appearance stuff
    /// <summary>
    /// Each entry in _Pages is a page indicator per vehicle index. SelectCar swaps the active and
    /// inactive sprites on it.
    /// </summary>
    [SerializeField] private Sprite _ActivePage;
    [SerializeField] private Sprite _InactivePage;
    [SerializeField] private SpriteRenderer[] _Pages;
    [SerializeField] private GameObject _spawnedCar;
    [SerializeField] private GameObject _buyHardButton;
    [SerializeField] private Transform _positionIfOneAvailable;
    [SerializeField] private Transform _carPriceParent;
    [SerializeField] private Transform _carPricePremiumParent;
    /// <summary>
    /// Starting local positions of the two price groups, captured in Awake so
    /// SetBuyButtonsPositions can put the groups back before it moves one of them.
    /// </summary>
    private Vector3 _startCarPricePos;
    private Vector3 _startCarPricePremiumPos;
    #endregion


    /// <summary>
    /// Runs before any SetBuyButtonsPositions call can move the price parents, so the recorded
    /// positions are the layout positions.
    /// </summary>
    void Awake()
    {
        _startCarPricePos = _carPriceParent.localPosition;
        _startCarPricePremiumPos = _carPricePremiumParent.localPosition;
    }
    

	/// <summary>
	/// The spawned car is shown only while the garage is enabled, and OnDisable hides it again. The
	/// coroutine is started by its string name.
	/// </summary>
	void OnEnable ()
	{
        _spawnedCar.SetActive(true);
        StartCoroutine("StartGarage");
    }

    private void OnDisable()
    {
        _spawnedCar.SetActive(false);
    }
	/// <summary>
	/// SelectCar reads prices, upgrade counts and stats from InGameTSVManager, so it waits a frame
	/// at a time until that data reports ready. The stored "car" preference is clamped before use.
	/// After that, the panel matching the static currentPurchaseType is opened.
	/// </summary>
	IEnumerator StartGarage()
	{
        LocateButtons();
        while (!InGameTSVManager.instance.IsSteeringDataReady) {
            yield return null;
        }
        SelectCar(Mathf.Clamp(PlayerPrefs.GetInt ("car", 0), 0, CarsData.carsInfo.Length));

		if (currentPurchaseType == PurchaseType.upgrade) {
			ShowUpgrade ();
		} else if (currentPurchaseType == PurchaseType.decals) {
			ShowDecals ();
		} else if (currentPurchaseType == PurchaseType.colors) {
			ShowColors ();
		}     
    }

    /// <summary>
    /// Places the color buttons in a row on the x axis and keeps each button's y and z. With 4
    /// buttons and buttonDistance 10, the start is center − 4·0.5·120 = center − 240, and the
    /// buttons then step by 110. With a single button there is no offset, so it sits at the center.
    /// </summary>
    void LocateButtons()
    {
        float posX = TouchManager.instance.center.x;
        
        if (colorButtons.Length > 1) {
            posX -= colorButtons.Length * 0.5f * (110 + buttonDistance);
        }

        for (int i = 0; i < colorButtons.Length; i++) {
            colorButtons[i].transform.position = new Vector3(posX, colorButtons[i].transform.position.y, colorButtons[i].transform.position.z);
            posX += 110;
        }
    }

	/// <summary>
	/// Switches to the colors tab. The color panel itself appears only for vehicles that are
	/// already unlocked.
	/// </summary>
	void ShowColors()
	{
		// The tires/decals tab button is unselected only when the colors panel is not already
		// active in the hierarchy.
		if (!colors.activeInHierarchy)
		{
			buttonTiresSelected.Unselect ();
		}

		buttonColorsSelected.Select ();
		buttonUpgradeSelected.Unselect ();

		colors.SetActive (CarsData.carsInfo[selectedCarIndex].available);
		currentPurchaseType = PurchaseType.colors;

		decalsPanel.SetActive (false);
		upgrade.SetActive (false);
	}

	/// <summary>
	/// Switches to the decals tab. If the decal being previewed is already owned, it becomes the
	/// committed decal that later reverts fall back to.
	/// </summary>
	void ShowDecals()
	{
		buttonTiresSelected.Select ();
		buttonColorsSelected.Unselect ();
		buttonUpgradeSelected.Unselect ();

		colors.SetActive (false);
		upgrade.SetActive (false);

		decalsPanel.SetActive(CarsData.carsInfo[selectedCarIndex].available);

		if (CarsData.carsInfo [selectedCarIndex].decals [selectedDecalIndex])
		{
			currentDecal = selectedDecalIndex;
		}

		currentPurchaseType = PurchaseType.decals;
	}

	/// <summary>
	/// Reverts any unbought decal or color preview to the last owned choice before showing the
	/// upgrade panel, so the car never stays in an unpaid look on this tab. BuyCar and
	/// BuyCarPremium also call it after an unlock.
	/// </summary>
	public void ShowUpgrade()
	{
		SelectLastDecal ();
		SelectLastColor ();

		buttonTiresSelected.Unselect ();
		buttonColorsSelected.Unselect ();
		buttonUpgradeSelected.Select ();

		colors.SetActive (false);
		decalsPanel.SetActive (false);
		upgrade.SetActive(CarsData.carsInfo[selectedCarIndex].available);
		currentPurchaseType = PurchaseType.upgrade;
	}

	/// <summary>
	/// Tapping a color that is not yet selected only previews it, with buy set to false so nothing
	/// is saved. Tapping the same color again opens the purchase popup. Cancelling, or closing the
	/// money popup, calls SelectLastColor and returns to the owned color.
	/// </summary>
	public void BuyColor(ColorButton colorButton)
	{
        if (selectedColorIndex != colorButton.id)
        {
            SelectColor(colorButton.id, false);
            return;
        }

        colorToBuy = colorButton;
		if (ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft) >= colorButton.price)
		{
            MenuController.instance.ShowBuyPopup(Translations.Get("buy_color"), colorButton.price, BuyColor, SelectLastColor, ShopManager.CurrencyType.soft);
		}
		else
		{
			// The shortfall passed to the money popup. A price of 300 against a balance of 120
			// asks for 180.
			int money = colorButton.price - (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);
			MenuController.instance.ShowBuyMoneyPopup(money, ShopManager.CurrencyType.soft, SelectLastColor);
		}
	}

    /// <summary>
    /// The confirm callback for a color purchase. It acts only when the selected color is not owned
    /// yet. The money is debited first, and ownership is recorded and saved only if the debit
    /// succeeds and the price is not zero. The color's index is looked up from colorToBuy's
    /// position in colorButtons.
    /// </summary>
    public void BuyColor() {
        if (CarsData.carsInfo[selectedCarIndex].colors[selectedColorIndex] == false) {
            if (ShopManager.instance.DebitBalance(colorToBuy.price, ShopManager.CurrencyType.soft)) {
                if (colorToBuy.price != 0) {
                    int index = System.Array.IndexOf(colorButtons, colorToBuy);

                    CarsData.carsInfo[selectedCarIndex].colors[index] = true;
                    // The newly bought color becomes the committed color, so later calls to
                    // SelectLastColor keep it.
                    currentColor = index;

                    CarsData.carsInfo[selectedCarIndex].Save();

                    SelectColor(index, true);

                    MenuController.instance.UpdateMoney();


                    colorToBuy.SetAvailable(true);

                    PlayerLevelManager.Instance.AddExpForColorBuy(selectedCarIndex);
                }

                
			}
		}
	}

	/// <summary>
	/// Moves the selection border over the chosen button and paints the car's material with that
	/// index's paint and specular colors. It then re-evaluates the Play/Buy buttons. With buy set
	/// to true, the index is also stored as the car's color and saved. Vehicles marked special
	/// ignore every color change.
	/// </summary>
	public void SelectColor(int colorIndex, bool buy = true)
	{
        if (selectedCar.special) return;

		selectedColorIndex = colorIndex;
			colorBorder.transform.position = new Vector3 (colorButtons[selectedColorIndex].transform.position.x, colorButtons[selectedColorIndex].transform.position.y, colorButtons[selectedColorIndex].transform.position.z);
		if (buy)
		{
			CarsData.carsInfo [selectedCarIndex].color = selectedColorIndex;

			CarsData.carsInfo [selectedCarIndex].Save ();
		}

        selectedCar.renderer.material.SetColor("_Color", CarsData.instance.cars[selectedCarIndex].paintColors[selectedColorIndex]);
        selectedCar.renderer.material.SetColor("_SpecColor", CarsData.instance.cars[selectedCarIndex].specularColors[selectedColorIndex]);

        ShowBuyPlayButton ();
    }
    /// <summary>
    /// This overload takes the button itself and finds its index in colorButtons. It always stores
    /// and saves the color.
    /// </summary>
    public void SelectColor(ColorButton colorButton) {
        if (selectedCar.special) return;

        selectedColorIndex = System.Array.IndexOf(colorButtons, colorButton);
        colorBorder.transform.position = new Vector3(colorButtons[selectedColorIndex].transform.position.x, colorButtons[selectedColorIndex].transform.position.y, colorButtons[selectedColorIndex].transform.position.z);

        CarsData.carsInfo[selectedCarIndex].color = selectedColorIndex;
        CarsData.carsInfo[selectedCarIndex].Save();

        ShowBuyPlayButton();
        selectedCar.renderer.material.SetColor("_Color", CarsData.instance.cars[selectedCarIndex].paintColors[selectedColorIndex]);
        selectedCar.renderer.material.SetColor("_SpecColor", CarsData.instance.cars[selectedCarIndex].specularColors[selectedColorIndex]);
    }

    /// <summary>
    /// Does nothing once the speed level has reached the car's upgrade count. Otherwise the price
    /// for the current level decides whether a confirm popup or a soft-currency money popup is
    /// shown. The same pattern is repeated for acceleration, braking, steering and nitro.
    /// </summary>
    void TryUpgradeSpeed()
    {
        if (CarsData.carsInfo[selectedCarIndex].speed < InGameTSVManager.instance.GetSpeedUpgradesCount(selectedCarIndex))
		{
            int price = InGameTSVManager.instance.GetSpeedUpgradePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].speed);
            if (ShopManager.instance.GetMoney ( ShopManager.CurrencyType.soft )>= price)
			{
                MenuController.instance.ShowBuyPopup(Translations.Get("popupTitle_confirmUpgradeSpeed"), price, UpgradeSpeed, null, ShopManager.CurrencyType.soft);
			}
			else
			{
                int money = price - (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);
                MenuController.instance.ShowBuyMoneyPopup(money, ShopManager.CurrencyType.soft, null);
			}
		}
	}

    void TryUpgradeAcceleration()
    {
        if (CarsData.carsInfo[selectedCarIndex].acceleration < InGameTSVManager.instance.GetAccelerationUpgradesCount(selectedCarIndex))
		{
            int price = InGameTSVManager.instance.GetAccelerationUpgradePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].acceleration);
            if (ShopManager.instance.GetMoney ( ShopManager.CurrencyType.soft ) >= price)
			{
                MenuController.instance.ShowBuyPopup(Translations.Get("popupTitle_confirmUpgradeAcceleration"), price, UpgradeAcceleration, null, ShopManager.CurrencyType.soft);
            }
			else
			{
                int money = price - (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);
                MenuController.instance.ShowBuyMoneyPopup(money, ShopManager.CurrencyType.soft, null);
			}
		}
	}

    void TryUpgradeBraking()
    {
        if (CarsData.carsInfo[selectedCarIndex].brake < InGameTSVManager.instance.GetBrakingUpgradesCount(selectedCarIndex))
		{
            int price = InGameTSVManager.instance.GetBrakingUpgradePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].brake);
            if (ShopManager.instance.GetMoney ( ShopManager.CurrencyType.soft ) >= price)
			{
                MenuController.instance.ShowBuyPopup(Translations.Get("popupTitle_confirmUpgradeBrakeing"), price, UpgradeBraking, null, ShopManager.CurrencyType.soft);
			}
			else
			{
                int money = price - (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);
                MenuController.instance.ShowBuyMoneyPopup(money, ShopManager.CurrencyType.soft, null);
			}
		}
	}

    void TryUpgradeSterring()
    {
        if (CarsData.carsInfo[selectedCarIndex].steer < InGameTSVManager.instance.GetSteeringUpgradesCount(selectedCarIndex))
		{
            int price = InGameTSVManager.instance.GetSteeringUpgradePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].steer);
            if (ShopManager.instance.GetMoney ( ShopManager.CurrencyType.soft ) >= price)
			{
                MenuController.instance.ShowBuyPopup(Translations.Get("popupTitle_confirmUpgradeSteering"), price, UpgradeSteering, null, ShopManager.CurrencyType.soft);
			}
			else
			{
                int money = price - (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);
                MenuController.instance.ShowBuyMoneyPopup(money, ShopManager.CurrencyType.soft, null);
			}
		}
	}

    /// <summary>
    /// Nitro upgrades are offered only on vehicles for which InGameTSVManager reports nitro as
    /// available.
    /// </summary>
    void TryUpgradeNitro()
    {
        if (CarsData.carsInfo[selectedCarIndex].nitro < InGameTSVManager.instance.GetNitroUpgradesCount(selectedCarIndex))
		{
            if (InGameTSVManager.instance.NitronAvaible(selectedCarIndex))
            {
                int price = InGameTSVManager.instance.GetNitroUpgradePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].nitro);
                if (ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft) >= price)
                {
                    MenuController.instance.ShowBuyPopup(Translations.Get("popupTitle_confirmUpgradeNitro"), price, UpgradeNitro, null, ShopManager.CurrencyType.soft);
                }
                else
                {
                    int money = price - (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);
                    MenuController.instance.ShowBuyMoneyPopup(money, ShopManager.CurrencyType.soft, null);
                }
            }
		}
	}

    /// <summary>
    /// Builds an item identifier from the car index, its info name, the index plus one and the
    /// suffix. With index 2 and suffix "_a", the result is "2_&lt;name&gt;_3_a".
    /// </summary>
    public string ItemName(string sufix) {
       return string.Format("{0}_{1}_{2}{3}", selectedCarIndex, CurrentCarInfo.name,(selectedCarIndex+1),sufix);
    }


    /// <summary>
    /// The confirm callback for a speed upgrade. It looks up the price again at the current level,
    /// debits soft currency, and only on success raises the level, saves it, and refreshes buttons,
    /// bars, pagination and experience.
    /// </summary>
    private void UpgradeSpeed()
    {
        int price = InGameTSVManager.instance.GetSpeedUpgradePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].speed);
        if (ShopManager.instance.DebitBalance(price, ShopManager.CurrencyType.soft))
        {
            // The tutorial analytics event is checked before the increment, so it fires only for
            // car 0 in the first session when speed is still at level 0.
            if (selectedCarIndex == 0 && Global.SessionsCount == 1 && CarsData.carsInfo[selectedCarIndex].speed == 0) {
                AnalyticsManager.tut_upgrade_speed();
            }
            
   
            MenuController.instance.UpdateMoney();

            CarsData.carsInfo[selectedCarIndex].speed++;
			CarsData.carsInfo [selectedCarIndex].Save ();
			UpdateUpgradeButotns ();
            UpdateStatistic();

            PlayerLevelManager.Instance.AddExpForSpeedUpgrade(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].speed);
            buttonSpeedUpgrade.SetPagination(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].speed);
            AnalyticsManager.upgrade_speed_moto(selectedCarIndex);
		}
	}

    private void UpgradeAcceleration()
    {
        int price = InGameTSVManager.instance.GetAccelerationUpgradePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].acceleration);
        if (ShopManager.instance.DebitBalance(price, ShopManager.CurrencyType.soft))
        {
            MenuController.instance.UpdateMoney();

            CarsData.carsInfo[selectedCarIndex].acceleration++;
			CarsData.carsInfo [selectedCarIndex].Save ();
			UpdateUpgradeButotns ();
            UpdateStatistic();
            PlayerLevelManager.Instance.AddExpForAccelerationUpgrade(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].acceleration);
            buttonAccelerationUpgrade.SetPagination(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].acceleration);
            AnalyticsManager.upgrade_acc_moto(selectedCarIndex);
        }
	}

    private void UpgradeBraking()
    {
        int price = InGameTSVManager.instance.GetBrakingUpgradePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].brake);
        if (ShopManager.instance.DebitBalance(price, ShopManager.CurrencyType.soft))
        {
            MenuController.instance.UpdateMoney();

            CarsData.carsInfo[selectedCarIndex].brake++;
			CarsData.carsInfo [selectedCarIndex].Save ();
			UpdateUpgradeButotns ();
            UpdateStatistic();

            PlayerLevelManager.Instance.AddExpForBrakingUpgrade(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].brake);
            buttonBrakingUpgrade.SetPagination(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].brake);
            AnalyticsManager.upgrade_brake_moto(selectedCarIndex);
        }
	}

    private void UpgradeSteering()
    {
        int price = InGameTSVManager.instance.GetSteeringUpgradePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].steer);
        if (ShopManager.instance.DebitBalance(price, ShopManager.CurrencyType.soft))
        {
            MenuController.instance.UpdateMoney();

            CarsData.carsInfo[selectedCarIndex].steer++;
			CarsData.carsInfo [selectedCarIndex].Save ();
			UpdateUpgradeButotns ();
            UpdateStatistic();
            buttonSteeringUpgrade.SetPagination(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].steer);
            PlayerLevelManager.Instance.AddExpForSteeringUpgrade(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].steer);
            AnalyticsManager.upgrade_steering_moto(selectedCarIndex);
        }
	}

    private void UpgradeNitro()
    {
        int price = InGameTSVManager.instance.GetNitroUpgradePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].nitro);
        if (ShopManager.instance.DebitBalance(price, ShopManager.CurrencyType.soft))
        {
            MenuController.instance.UpdateMoney();

            CarsData.carsInfo[selectedCarIndex].nitro++;
			CarsData.carsInfo [selectedCarIndex].Save ();
			UpdateUpgradeButotns ();
            UpdateStatistic();

            buttonNitroUpgrade.SetPagination(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].nitro);
            PlayerLevelManager.Instance.AddExpForNitrogUpgrade(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].nitro);
            AnalyticsManager.upgrade_nitro_moto(selectedCarIndex);
        }
	}

	/// <summary>
	/// The lives limit is the upgrade count plus one, and it is compared against totalLives. The
	/// price is keyed by lives and paid in hard currency.
	/// </summary>
	void TryUpgradeLives()
	{
		if (CarsData.carsInfo [selectedCarIndex].totalLives < InGameTSVManager.instance.GetLivesUpgradesCount (selectedCarIndex) + 1) {
			int price = InGameTSVManager.instance.GetLifePrice (selectedCarIndex, CarsData.carsInfo[selectedCarIndex].lives);
			if (ShopManager.instance.GetMoney ( ShopManager.CurrencyType.hard )>= price) {
                MenuController.instance.ShowBuyPopup(Translations.Get("popupTitle_confirmUpgradeExtraLife"), price, UpgradeLives, null, ShopManager.CurrencyType.hard);
            } else {
				int money = price - (int)ShopManager.instance.GetMoney (ShopManager.CurrencyType.hard);
                MenuController.instance.ShowBuyMoneyPopup(money, ShopManager.CurrencyType.hard, null);
            }
		}
	}

	void UpgradeLives()
	{
		int price = InGameTSVManager.instance.GetLifePrice (selectedCarIndex, CarsData.carsInfo[selectedCarIndex].lives);
		if (ShopManager.instance.DebitBalance (price, ShopManager.CurrencyType.hard)) {
            MenuController.instance.UpdateMoney();
			UpgradeLivesSelectedCar ();
		}
	}

    /// <summary>
    /// Raises both lives and totalLives by one, saves them, and refreshes the garage UI and
    /// experience.
    /// </summary>
    void UpgradeLivesSelectedCar()
    {
        CarsData.carsInfo[selectedCarIndex].lives++;
        CarsData.carsInfo[selectedCarIndex].totalLives++;
        CarsData.carsInfo[selectedCarIndex].Save();
        UpdateUpgradeButotns();
        UpdateStatistic();
        PlayerLevelManager.Instance.AddExpForExtraLifeUpgrade(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].lives);
    }
    /// <summary>
    /// The previews are reverted before the switch, while selectedCarIndex still names the old car,
    /// so that car's saved decal and color go back to owned ones. Moving past the last car wraps
    /// around to index 0.
    /// </summary>
    void NextCar()
	{
		int index = selectedCarIndex + 1;

		SelectLastDecal();
		SelectLastColor();

		if (index >= CarsData.carsInfo.Length)
		{
			index = 0;
		}

		SelectCar ( index );
	}

	/// <summary>
	/// Works the same way as NextCar but moves backward, wrapping from index 0 to the last car.
	/// </summary>
	void PreviousCar()
	{
		int index = selectedCarIndex - 1;

		SelectLastDecal();
		SelectLastColor();

		if (index < 0)
		{
			index = CarsData.carsInfo.Length - 1;
		}

		SelectCar ( index );
	}

    /// <summary>
    /// The old page indicator is cleared before selectedCarIndex is overwritten, so this order must
    /// stay. The method loads the prefab at "Garage/" plus the car's name from Resources and
    /// parents it at the origin under carsObject. It then reapplies the saved color, decal and
    /// decal color, reopens the current tab, and sets the lock UI, prices and button states.
    /// </summary>
    public void SelectCar(int index)
    {

        if (selectedCar != null) {
            Destroy(selectedCar.gameObject);
            // Frees assets that only the destroyed car model was using before the next one is
            // loaded.
            Resources.UnloadUnusedAssets();
        }

        _Pages[selectedCarIndex].sprite = _InactivePage;
        _Pages[index].sprite = _ActivePage;

        selectedCarIndex = index;

        string toLoad = "Garage/";
        toLoad += CarsData.instance.cars[index].name;
        
        GameObject carObject= GameObject.Instantiate ( Resources.Load<GameObject> (toLoad));

        selectedCar = carObject.GetComponent<GarageCar>();
		selectedCar.transform.parent = carsObject.transform;
		selectedCar.transform.localEulerAngles = new Vector3(0, 0, 0);
		selectedCar.transform.localPosition = Vector3.zero;

		currentColor = CarsData.carsInfo [index].color;
		selectedDecalIndex = CarsData.carsInfo [index].decal;
        currentDecal = selectedDecalIndex;
		selectedDecalColorIndex = CarsData.carsInfo [index].decalColor;
        
        // Calls SelectColor with its default buy value of true, so the saved color is written back
        // and saved again. A special vehicle skips this.
        SelectColor (currentColor);
		SelectDecal ();
		SelectDecalColor ();

		if (currentPurchaseType == PurchaseType.upgrade)
		{
			ShowUpgrade ();
		}
		else if (currentPurchaseType == PurchaseType.colors)
		{
			ShowColors ();
		}
		else if (currentPurchaseType == PurchaseType.decals)
		{
			ShowDecals ();
		}

		purchaseBar.SetActive(CarsData.carsInfo[index].available);
        lockedObject.SetActive(!CarsData.carsInfo[index].available);
        padlock.SetActive(!CarsData.carsInfo[index].available);

        var _carPrice = InGameTSVManager.instance.GetCarPrice(index);
        var _carPricePremium = InGameTSVManager.instance.GetCarPremiumPrice(index);
        SetBuyButtonsPositions(_carPrice, _carPricePremium);

        carPrice.text = _carPrice.ToString();
		carPricePremium.text = _carPricePremium.ToString();

		UpdateColorButtons ();
		UpdateUpgradeButotns ();
        UpdateStatistic();

        ShowBuyPlayButton ();
        RefreshPagination();

        // Remembered so that the next StartGarage reopens on this vehicle.
        PlayerPrefs.SetInt ("car", index);
    }

    /// <summary>
    /// Both price groups are reset and shown first. When only one price is positive, that group
    /// moves to _positionIfOneAvailable and the other is hidden. With prices (0, 50), only the
    /// premium group shows, at the single position. With (100, 50) or (0, 0), both groups stay at
    /// their starting positions.
    /// </summary>
    void SetBuyButtonsPositions(int _carPrice , int _carPricePremium)
    {
        _carPriceParent.localPosition = _startCarPricePos;
        _carPricePremiumParent.localPosition = _startCarPricePremiumPos;

        _carPriceParent.gameObject.SetActive(true);
        _carPricePremiumParent.gameObject.SetActive(true);

        if (_carPrice <= 0 && _carPricePremium > 0)
        {
            _carPricePremiumParent.localPosition = _positionIfOneAvailable.localPosition;
            _carPriceParent.gameObject.SetActive(false);
        }
        else if(_carPricePremium <= 0 && _carPrice > 0)
        {
            _carPriceParent.localPosition = _positionIfOneAvailable.localPosition;
            _carPricePremiumParent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Steps through the car's decal palette and wraps to 0 past the end. PreviousDecalColor wraps
    /// to the last entry below 0.
    /// </summary>
    void NextDecalColor()
    {
		selectedDecalColorIndex++;
		if (selectedDecalColorIndex >= CarsData.instance.cars [selectedCarIndex].decalsColors.Length)
		{
			selectedDecalColorIndex = 0;
		}

		SelectDecalColor ();
	}

	void PreviousDecalColor()
	{
		selectedDecalColorIndex--;
		if (selectedDecalColorIndex < 0)
		{
			selectedDecalColorIndex = CarsData.instance.cars [selectedCarIndex].decalsColors.Length - 1;
		}

		SelectDecalColor ();
	}

	/// <summary>
	/// Applies the palette entry to the car material and to the preview sprite, then stores and
	/// saves the index in carsInfo. Decal colors have no ownership check.
	/// </summary>
	void SelectDecalColor()
	{
		selectedCar.renderer.material.SetColor ("_DecalColor", CarsData.instance.cars [selectedCarIndex].decalsColors [selectedDecalColorIndex]);

		SR_DecalColor.color = CarsData.instance.cars [selectedCarIndex].decalsColors [selectedDecalColorIndex];

		CarsData.carsInfo [selectedCarIndex].decalColor = selectedDecalColorIndex;

		CarsData.carsInfo [selectedCarIndex].Save ();

	}

	/// <summary>
	/// Steps through the car's decal list with the same wrap-around rule used for decal colors.
	/// </summary>
	void NextDecal()
	{
		selectedDecalIndex++;
		if (selectedDecalIndex >= CarsData.instance.cars [selectedCarIndex].decals.Length)
		{
			selectedDecalIndex = 0;
		}

		SelectDecal ();
	}

	void PreviousDecal()
	{
		selectedDecalIndex--;
		if (selectedDecalIndex < 0)
		{
			selectedDecalIndex = CarsData.instance.cars [selectedCarIndex].decals.Length - 1;
		}

		SelectDecal ();
	}

    /// <summary>
    /// Puts the decal texture on the car material and passes its x/y placement through
    /// _DecalVector, with z and w left at zero. It then sets the icon sprite and saves the index.
    /// SelectDecalColor runs again after that, so the palette color is reapplied before the
    /// Play/Buy state is refreshed. The saved index may point at a decal the player does not own.
    /// </summary>
    void SelectDecal()
    {
        Color c = Color.white;
        selectedCar.renderer.material.SetTexture("_Decal", CarsData.instance.cars[selectedCarIndex].decals[selectedDecalIndex].DecalTexture);

        Vector4 decalVector = Vector4.zero;
        decalVector.x = CarsData.instance.cars[selectedCarIndex].decals[selectedDecalIndex].pos.x;
        decalVector.y = CarsData.instance.cars[selectedCarIndex].decals[selectedDecalIndex].pos.y;

        selectedCar.renderer.material.SetVector("_DecalVector", decalVector);
        if (CarsData.instance.cars[selectedCarIndex].decals[selectedDecalIndex].DecalTexture == null) {

            if (ColorUtility.TryParseHtmlString("#FFFFFFFF", out c))
                selectedCar.renderer.material.SetColor("_DecalColor", c);

            selectedCar.renderer.material.SetVector("_DecalColor", Vector4.zero);
        }
        else {
            if (ColorUtility.TryParseHtmlString("#000000FF", out c))
                selectedCar.renderer.material.SetColor("_DecalColor", c);
            selectedCar.renderer.material.SetVector("_DecalColor", new Vector4(0, 1, 0, 0));
        }

        SR_Decal.sprite = CarsData.instance.cars[selectedCarIndex].decals[selectedDecalIndex].DecalIcon;
        CarsData.carsInfo[selectedCarIndex].decal = selectedDecalIndex;
        CarsData.carsInfo[selectedCarIndex].Save();

        SelectDecalColor();

        ShowBuyPlayButton();
    }

    /// <summary>
    /// Falls back to the committed decal if the car owns it, and to decal 0 if it does not.
    /// </summary>
    void SelectLastDecal()
	{
        selectedDecalIndex = CarsData.carsInfo[selectedCarIndex].decals [currentDecal] ? currentDecal : 0;

        SelectDecal ();
	}

	/// <summary>
	/// Falls back to the committed color if it is owned, and to color 0 if it is not. The result is
	/// saved through SelectColor with buy set to true.
	/// </summary>
	void SelectLastColor()
	{
        selectedColorIndex= CarsData.carsInfo [selectedCarIndex].colors [currentColor] ? currentColor : 0;

        SelectColor ( selectedColorIndex, true );
	}

    /// <summary>
    /// A decal or color counts as usable when it is owned or its price is 0. An unusable decal
    /// shows its price and the decal lock, and an unusable color only swaps Play for Buy. When both
    /// are usable, Play appears only for an unlocked vehicle.
    /// </summary>
    void ShowBuyPlayButton()
    {
        bool decalAvailable= CarsData.carsInfo [selectedCarIndex].decals [selectedDecalIndex] || CarsData.instance.cars [selectedCarIndex].decals[selectedDecalIndex].Price == 0;
        bool colorAvailable= CarsData.carsInfo [selectedCarIndex].colors [selectedColorIndex] || colorButtons[selectedColorIndex].price == 0;

        if (!decalAvailable)
        {
            decalPrice.text = CarsData.instance.cars [selectedCarIndex].decals [selectedDecalIndex].Price.ToString ();
            decalLock.SetActive (true);

            buttonPlay.SetActive (false);
            buttonBuy.SetActive (true);
        } else if (!colorAvailable) {

            decalLock.SetActive (false);
            buttonPlay.SetActive (false);
            buttonBuy.SetActive (true);
        }
        else
        {
            buttonPlay.SetActive (CarsData.carsInfo [selectedCarIndex].available);
            buttonBuy.SetActive (false);
            decalLock.SetActive (false);
        }
    }

    void TryBuyingDecal()
    {
        if (ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft) >= CarsData.instance.cars[selectedCarIndex].decals[selectedDecalIndex].Price) {
            MenuController.instance.ShowBuyPopup(Translations.Get("buy_decal"), CarsData.instance.cars[selectedCarIndex].decals[selectedDecalIndex].Price, BuyDecal, SelectLastDecal, ShopManager.CurrencyType.soft);
        }
        else {
            int money = CarsData.instance.cars[selectedCarIndex].decals[selectedDecalIndex].Price - (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);
            MenuController.instance.ShowBuyMoneyPopup(money, ShopManager.CurrencyType.soft, null);
        }
    }

    /// <summary>
    /// Charges only for the parts the car does not own. With decal price 500 unowned and the color
    /// owned, the total is 500, the title is the decal one, and only SelectLastDecal is added to
    /// the cancel action. The cancel delegate chains one revert for each unowned part.
    /// </summary>
    void TryBuyingDecalAndColor()
    {
        bool decalAvailable = CarsData.carsInfo[selectedCarIndex].decals[selectedDecalIndex];
        bool colorAvailable = CarsData.carsInfo[selectedCarIndex].colors[selectedColorIndex];

        System.Action cancelAction= null;
        if (!colorAvailable)
        {
            cancelAction += SelectLastColor;
        }
        if (!decalAvailable)
        {
            cancelAction += SelectLastDecal;
        }

        int price = (decalAvailable?0: CarsData.instance.cars[selectedCarIndex].decals[selectedDecalIndex].Price) +
            (colorAvailable?0: colorButtons[selectedColorIndex].price);

        string title= string.Empty;
        // The popup title matches what is being bought: both parts, only the color or only the
        // decal.
        if (!colorAvailable && !decalAvailable)
        {
            title = Translations.Get("popup_decal_color");
        }
        else if(!colorAvailable)
        {
            title = Translations.Get("buy_color");
        }
        else if (!decalAvailable)
        {
            title = Translations.Get("buy_decal");
        }

        if (ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft) >= price)
        {
            MenuController.instance.ShowBuyPopup(title, price, BuyDecalAndColor, cancelAction, ShopManager.CurrencyType.soft);
        }
        else
        {
            int money = price - (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);
            MenuController.instance.ShowBuyMoneyPopup(money, ShopManager.CurrencyType.soft, cancelAction);
        }
    }

    /// <summary>
    /// An owned decal costs 0. Ownership, the committed decal and experience are updated only after
    /// a successful debit of a nonzero price.
    /// </summary>
    void BuyDecal()
    {
        int price = CarsData.carsInfo[selectedCarIndex].decals[selectedDecalIndex] ? 0 : CarsData.instance.cars[selectedCarIndex].decals[selectedDecalIndex].Price;

        if (ShopManager.instance.DebitBalance(price, ShopManager.CurrencyType.soft))
        {
            if (price != 0) {
                MenuController.instance.UpdateMoney();
                CarsData.carsInfo[selectedCarIndex].decals[selectedDecalIndex] = true;
                CarsData.carsInfo[selectedCarIndex].Save();

                currentDecal = selectedDecalIndex;
                ShowBuyPlayButton();
                PlayerLevelManager.Instance.AddExpForDecalBuy(selectedCarIndex);
            }
        }
    }

    /// <summary>
    /// Runs the two purchases one after the other, each debiting separately. The previewed color is
    /// marked as committed and loaded into colorToBuy first, so the parameterless BuyColor acts on
    /// it.
    /// </summary>
    void BuyDecalAndColor()
    {
        BuyDecal();

        currentColor = selectedColorIndex;
        colorToBuy = colorButtons[selectedColorIndex];
        BuyColor();
    }

    /// <summary>
    /// The loop length comes from the car's colors array, so colorButtons needs at least that many
    /// entries.
    /// </summary>
    public void UpdateColorButtons()
	{
		for (int i = 0; i < (CarsData.carsInfo [selectedCarIndex].colors.Length); i++)
		{
			colorButtons [i].UpdateButton ();
		}
	}

    /// <summary>
    /// A stat whose level equals its upgrade count is shown as locked. Otherwise its button shows
    /// the next price formatted with "N0" group separators, for example 12,500. For a car without
    /// nitro, the nitro button gets the inaccessible overlay and its first lock object is hidden.
    /// </summary>
    void UpdateUpgradeButotns()
    {
        if (CarsData.carsInfo[selectedCarIndex].speed == InGameTSVManager.instance.GetSpeedUpgradesCount(selectedCarIndex))
        {
            buttonSpeedUpgrade.Lock(true);
        }
        else
        {
            buttonSpeedUpgrade.priceText.text = InGameTSVManager.instance.GetSpeedUpgradePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].speed).ToString("N0");
            buttonSpeedUpgrade.Lock(false);
        }

        if (CarsData.carsInfo[selectedCarIndex].acceleration == InGameTSVManager.instance.GetAccelerationUpgradesCount(selectedCarIndex))
        {
            buttonAccelerationUpgrade.Lock(true);
        }
        else
        {
            buttonAccelerationUpgrade.priceText.text = InGameTSVManager.instance.GetAccelerationUpgradePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].acceleration).ToString("N0");
            buttonAccelerationUpgrade.Lock(false);
        }

        if (CarsData.carsInfo[selectedCarIndex].brake == InGameTSVManager.instance.GetBrakingUpgradesCount(selectedCarIndex))
        {
            buttonBrakingUpgrade.Lock(true);
        }
        else
        {
            buttonBrakingUpgrade.priceText.text = InGameTSVManager.instance.GetBrakingUpgradePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].brake).ToString("N0");
            buttonBrakingUpgrade.Lock(false);
        }

        if (CarsData.carsInfo[selectedCarIndex].steer == InGameTSVManager.instance.GetSteeringUpgradesCount(selectedCarIndex))
        {
            buttonSteeringUpgrade.Lock(true);
        }
        else
        {
            buttonSteeringUpgrade.priceText.text = InGameTSVManager.instance.GetSteeringUpgradePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].steer).ToString("N0");
            buttonSteeringUpgrade.Lock(false);
        }

        if (!InGameTSVManager.instance.NitronAvaible(selectedCarIndex))
        {
            buttonNitroUpgrade.Inaccessible.SetActive(true);
            buttonNitroUpgrade.lockObjects[0].SetActive(false);
        } 
        else if (CarsData.carsInfo[selectedCarIndex].nitro == InGameTSVManager.instance.GetNitroUpgradesCount(selectedCarIndex))
        {
            buttonNitroUpgrade.Inaccessible.SetActive(false);
            buttonNitroUpgrade.Lock(true);
        }
        else
        {
            buttonNitroUpgrade.Inaccessible.SetActive(false);
            buttonNitroUpgrade.priceText.text = InGameTSVManager.instance.GetNitroUpgradePrice(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].nitro).ToString("N0");
            buttonNitroUpgrade.Lock(false);
        }

        RefreshPagination();
    }

    /// <summary>
    /// Sends each stat's current level to its button for the car shown.
    /// </summary>
    public void RefreshPagination() {
        buttonSpeedUpgrade.SetPagination(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].speed);
        buttonAccelerationUpgrade.SetPagination(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].acceleration);
        buttonBrakingUpgrade.SetPagination(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].brake);
        buttonSteeringUpgrade.SetPagination(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].steer);
        buttonNitroUpgrade.SetPagination(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].nitro);
    }

    /// <summary>
    /// Each bar receives a value divided by a fixed constant. Nitro instead uses level over count,
    /// so level 2 of 5 gives 0.4. The title line is formatted from the translated template with the
    /// display name, the current overall rating, and the rating at no upgrades and at full
    /// upgrades.
    /// </summary>
    void UpdateStatistic() {

        // SPEED
        float speedBar = InGameTSVManager.instance.GetVelocityCarsMax(selectedCarIndex) * InGameTSVManager.instance.GetCarSpeedMod(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].speed);
        barSpeed.SetValue(speedBar / 332.32f);

        // ACCELERATION
        speedBar = InGameTSVManager.instance.GetTimeToMaxLast(selectedCarIndex) * InGameTSVManager.instance.GetAccelerationUpgrade(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].acceleration);
        barAcceleration.SetValue(speedBar / 14.69f);

        // BRAKING
        speedBar = InGameTSVManager.instance.GetBrakeVelocity(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].brake);
        barBraking.SetValue(speedBar / 125f);

        // Steering
        speedBar = InGameTSVManager.instance.GetCarSteering(selectedCarIndex, CarsData.carsInfo[selectedCarIndex].steer);
        barSteering.SetValue(speedBar / 1.6f);

        // NITRO
        speedBar = (float)CarsData.carsInfo[selectedCarIndex].nitro / InGameTSVManager.instance.GetNitroUpgradesCount(selectedCarIndex);
        barNitro.SetValue(speedBar);


        int speedUpgrade= CarsData.carsInfo[selectedCarIndex].speed;
        int accelerationUpgrade= CarsData.carsInfo[selectedCarIndex].acceleration;
        int brakeUpgrade= CarsData.carsInfo[selectedCarIndex].brake;
        int sterrUpgrade= CarsData.carsInfo[selectedCarIndex].steer;
        int nitroUprgade= CarsData.carsInfo[selectedCarIndex].nitro;
        int overall= GetOverall(speedUpgrade, accelerationUpgrade, brakeUpgrade, sterrUpgrade, nitroUprgade);
        carDisplayName.text = string.Format(Translations.Get("info_motocycle_power"), CarsData.instance.cars[selectedCarIndex].displayName, overall, GetMinLvlUpgrade(),GetMaxLvlUpgrade());

    }

    /// <summary>
    /// The rating with every upgrade level at 0, which gives the lower bound shown in the title.
    /// </summary>
    public int GetMinLvlUpgrade()
    {
        return GetOverall(0, 0, 0, 0, 0);
    }

    /// <summary>
    /// The rating with every stat at its upgrade count, which gives the upper bound shown in the
    /// title.
    /// </summary>
    public int GetMaxLvlUpgrade() {
        int speedMax = InGameTSVManager.instance.GetSpeedUpgradesCount(selectedCarIndex);
        int accelerationMax = InGameTSVManager.instance.GetAccelerationUpgradesCount(selectedCarIndex);
        int brakeMax = InGameTSVManager.instance.GetBrakingUpgradesCount(selectedCarIndex);
        int sterrMax = InGameTSVManager.instance.GetSteeringUpgradesCount(selectedCarIndex);
        int nitroMax = InGameTSVManager.instance.GetNitroUpgradesCount(selectedCarIndex);
        return GetOverall(speedMax, accelerationMax, brakeMax, sterrMax, nitroMax);
    }

    /// <summary>
    /// Sums the base overall, the speed-level power, and the acceleration, steering and braking
    /// contributions, each truncated to int. Nitro is added only when the car has nitro. The total
    /// is truncated again. This overload always rates the car in the static selectedCarIndex.
    /// </summary>
    public static int GetOverall(int speed, int acceleration, int brake, int sterr, int nitro)
    {

        float res = 0;

        res += InGameTSVManager.instance.GetMinOverall(selectedCarIndex);
        res += InGameTSVManager.instance.GetCarPower(selectedCarIndex, speed);
        res += (int)InGameTSVManager.instance.GetAccelerationUpgradeOverall(selectedCarIndex, acceleration);
        res += (int)InGameTSVManager.instance.GetSteeringUpgradeOverall(selectedCarIndex, sterr);
        res += (int)InGameTSVManager.instance.GetBrakingUpgradeOverall(selectedCarIndex, brake);
        if (InGameTSVManager.instance.NitronAvaible(selectedCarIndex))
        {
            res += (int)InGameTSVManager.instance.GetNitroUpgradeOverall(selectedCarIndex, nitro);
        }

        return (int)res;        
    }

    /// <summary>
    /// The same sum for any car given by carID, so it can be used without changing the garage
    /// selection.
    /// </summary>
    public static int GetOverall(int carID, int speed, int acceleration, int brake, int sterr, int nitro)
    {
        float res = 0;

        res += InGameTSVManager.instance.GetMinOverall(carID);
        res += InGameTSVManager.instance.GetCarPower(carID, speed);
        res += (int)InGameTSVManager.instance.GetAccelerationUpgradeOverall(carID, acceleration);
        res += (int)InGameTSVManager.instance.GetSteeringUpgradeOverall(carID, sterr);
        res += (int)InGameTSVManager.instance.GetBrakingUpgradeOverall(carID, brake);
        if (InGameTSVManager.instance.NitronAvaible(carID))
        {
            res += (int)InGameTSVManager.instance.GetNitroUpgradeOverall(carID, nitro);
        }

        return (int)res;
    }

    /// <summary>
    /// When purchases must follow the order, the car at the index just below the selected one must
    /// already be unlocked. For index 3 the check looks at car 2. For index 0 the clamp makes car 0
    /// check itself. The price is paid in soft currency.
    /// </summary>
    void TryBuyCar()
	{
        if (InGameTSVManager.instance.FollowsOrder && !CarsData.carsInfo[Mathf.Clamp(selectedCarIndex - 1 , 0, CarsData.carsInfo.Length - 1)].available)
        {
            MenuController.instance.ShowOneButtonPopup("You have to unlock previous bikes first", "OK", MenuController.instance.CloseOneButtonPopup);
            return;
        }

		int price = InGameTSVManager.instance.GetCarPrice (selectedCarIndex);
		if (ShopManager.instance.GetMoney (ShopManager.CurrencyType.soft) >= price) {
            MenuController.instance.ShowBuyPopup(Translations.Get("popupTitle_buyBikeConfirm"), price, BuyCar, null, ShopManager.CurrencyType.soft);
        } else {
			int money = price - (int)ShopManager.instance.GetMoney (ShopManager.CurrencyType.soft);
            MenuController.instance.ShowBuyMoneyPopup(money, ShopManager.CurrencyType.soft, null);
		}
	}

	/// <summary>
	/// Applies the same order rule as TryBuyCar, but the price is paid in hard currency.
	/// </summary>
	void TryBuyCarPremium()
	{
        if (InGameTSVManager.instance.FollowsOrder && !CarsData.carsInfo[Mathf.Clamp(selectedCarIndex - 1, 0, CarsData.carsInfo.Length - 1)].available) {
            MenuController.instance.ShowOneButtonPopup("You have to unlock previous bikes first", "OK", MenuController.instance.CloseOneButtonPopup);
            return;
        }

        int price = InGameTSVManager.instance.GetCarPremiumPrice (selectedCarIndex);
		if (ShopManager.instance.GetMoney (ShopManager.CurrencyType.hard)>= price) {
            MenuController.instance.ShowBuyPopup(Translations.Get("popupTitle_buyBikeConfirm"), price, BuyCarPremium, null, ShopManager.CurrencyType.hard);
        } else {
			int money = price - (int)ShopManager.instance.GetMoney (ShopManager.CurrencyType.hard);
            MenuController.instance.ShowBuyMoneyPopup(money, ShopManager.CurrencyType.hard, null);
		}
	}

    /// <summary>
    /// The confirm callback for buying the car. It looks the price up again, and only after a
    /// successful debit unlocks the car, saves it, opens the upgrade tab and grants experience.
    /// </summary>
    void BuyCar()
    {
        int price = InGameTSVManager.instance.GetCarPrice(selectedCarIndex);

        if (ShopManager.instance.DebitBalance(price, ShopManager.CurrencyType.soft))
        {
            
            MenuController.instance.UpdateMoney();

            CarsData.carsInfo[selectedCarIndex].available = true;

            CarsData.carsInfo[selectedCarIndex].Save();

            UpdateLockGui();
            ShowUpgrade();

            PlayerLevelManager.Instance.AddExpForMotoBuy(selectedCarIndex);
            AnalyticsManager.buy_moto(CarsData.carsInfo[selectedCarIndex].GetModelID());
        }
    }

    void BuyCarPremium()
    {
        int price = InGameTSVManager.instance.GetCarPremiumPrice(selectedCarIndex);

        if(ShopManager.instance.DebitBalance(price, ShopManager.CurrencyType.hard))
        {
            MenuController.instance.UpdateMoney();
            
            CarsData.carsInfo[selectedCarIndex].available = true;

            CarsData.carsInfo[selectedCarIndex].Save();

            UpdateLockGui();
            ShowUpgrade();

            PlayerLevelManager.Instance.AddExpForMotoBuy(selectedCarIndex);
        }
    }

    /// <summary>
    /// Switches the screen to the unlocked state right after a purchase, without reloading the car.
    /// </summary>
    public void UpdateLockGui()
    {
        purchaseBar.SetActive(true);
        lockedObject.SetActive(false);
        buttonPlay.SetActive(true);

        padlock.SetActive(false);
    }

    /// <summary>
    /// Yaw moves by −delta.x/2 and roll by −delta.y/5, limited to ±3 for each call. The Euler
    /// angles are then clamped: z stays between 325 and 3 across 0, and y stays between 350 and 90
    /// across 0. The final z is copied into x. The method returns false when the yaw was clamped.
    /// For delta (40, −10), yaw changes by −20 and roll by +2.
    /// </summary>
    public bool RotateCar(Vector2 delta)
    {
       
        bool horizontalRotationsAvailable= true;
        carCamera.Rotate(0, -delta.x / 2, Mathf.Clamp(-delta.y / 5, -3, 3));
        Vector3 vector = carCamera.eulerAngles;
        if (vector.z > 3.0f && vector.z < 180.0f)
        {
            vector.z = 3.0f;
        }

        else if (vector.z < 325.0f && vector.z > 180.0f)
        {
            vector.z = 325.0f;
        }

        if (vector.y > 180.0f && vector.y < 350.0f)
        {
            vector.y = 350.0f;
            horizontalRotationsAvailable = false;
        }
        else if (vector.y < 180.0f && vector.y > 90.0f)
        {
            vector.y = 90.0f;
            horizontalRotationsAvailable = false;
        }
        vector.x = vector.z;

        carCamera.eulerAngles = vector;

        return horizontalRotationsAvailable;
    }

    public void MoveButtons(float xDelta)
    {
    }

	/// <summary>
	/// Called as a static after a race. Daily races are not counted. The last used car's race count
	/// goes up by one and is saved. The favourite's count is read before that increment. If the
	/// favourite had 5 races and the last car now has 6, the last car becomes the favourite and its
	/// display name is stored.
	/// </summary>
	public static void CheckFavouriteCar()
	{
		if (Global.playModeType == Global.PlayModeType.daily_race)
			return;
		int lastUsedCar = PlayerPrefs.GetInt ("car", 0);
		int favouriteCarIndex = PlayerPrefs.GetInt ("favouriteCarIndex", 0);
		int favouriteCarRaces = CarsData.carsInfo [favouriteCarIndex].races;
		
		CarsData.carsInfo[lastUsedCar].races++;
		CarsData.carsInfo [lastUsedCar].Save ();

		if (favouriteCarRaces < CarsData.carsInfo [lastUsedCar].races)
		{
			PlayerPrefs.SetInt ("favouriteCarIndex", lastUsedCar);
			PlayerPrefs.SetString ("favouriteCar", CarsData.instance.cars[lastUsedCar].displayName);
		}
	}

    /// <summary>
    /// The progress record for the static selectedCarIndex, which is also used by ItemName.
    /// </summary>
    public static CarInfo CurrentCarInfo {
        get {
            return CarsData.carsInfo[GarageController.selectedCarIndex];
        }
    }
}
