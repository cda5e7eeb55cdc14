/*
 * Controls the scene-selection menu. Prices come from the TSV by button index. A scene is
 * available when it is free or its purchase flag is saved under its sceneType name. Buying is a
 * two-step flow: the button handler stores the scene and shows a confirm popup, and the popup's
 * callback debits the money, then persists and selects the scene.
 */
using UnityEngine;

public class SceneSelectController : MonoBehaviour
{
    public SceneButton[] sceneButtons;
    public GameObject cashBonus;
    SceneButton sceneToBuy;

    void Start()
    {
        for(int i = 0; i < sceneButtons.Length; i++)
        {
            sceneButtons[i].price = InGameTSVManager.instance.MapPrice(i);
        }
        UpdateButtons();
    }

    private void OnEnable()
    {
        cashBonus.SetActive(!(Global.playModeType == Global.PlayModeType.free_mode));
    }

    void UpdateButtons()
    {
        for(int i = 0; i < sceneButtons.Length; i++)
        {
            // A scene counts as unlocked if its price is 0 or its PlayerPrefs flag equals 1.
            sceneButtons[i].SetAvailable(sceneButtons[i].price == 0 || PlayerPrefs.GetInt(sceneButtons[i].sceneType.ToString(), 0) == 1);
        }
    }

    public void BuyScene(SceneButton sceneButton)
    {
        // sceneToBuy must be set here, because the parameterless BuyScene reads it from the popup
        // callback.
        sceneToBuy = sceneButton;

        if (ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft) >= sceneButton.price)
        {
            MenuController.instance.ShowBuyPopup("buy this scene", sceneButton.price, BuyScene, null);
        }
        else
        {
            // The deficit is the price minus the truncated soft balance. For example, a price of
            // 500 and a balance of 320 give 180.
            var deficit = sceneButton.price - (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);
            MenuController.instance.ShowBuyMoneyPopup(deficit);
        }
    }

    public void BuyScene()
    {
        // Nothing is saved or selected unless the debit succeeds.
        if (ShopManager.instance.DebitBalance(sceneToBuy.price, ShopManager.CurrencyType.soft))
        {
            MenuController.instance.UpdateMoney();
            PlayerPrefs.SetInt(sceneToBuy.sceneType.ToString(), 1);
            sceneToBuy.SetAvailable(true);
            SelectScene(sceneToBuy);
        }
    }

    public void SelectScene(SceneButton sceneButton)
    {
        Global.sceneType = sceneButton.sceneType;
        // Before the first race, a scene choice leads to steering selection instead of starting
        // the game.
        if (Global.RacesPlayed == 0)
        {
            MenuController.instance.OpenSteeringSelect();
        }
        else
        {
            MenuController.instance.StartGame();
        }
    }
}
