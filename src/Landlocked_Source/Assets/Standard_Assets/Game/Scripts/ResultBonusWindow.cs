/*
 * Shows the post-race soft-currency reward. OnEnable works out the reward from overtakes, credits
 * it through setNewMoney and displays it. Update reveals the button one frame later and afterwards
 * lets Escape open the garage. A counting phase can instead animate the total upward before
 * crediting it.
 */
using UnityEngine;

public class ResultBonusWindow : MonoBehaviour
{
    enum ScorePhase
    {
        counting = 0,
        afterCounting = 1,
        none = 2
    }

    public TextMesh moneyText;
    public TextMesh overtakes;
    public TextMesh totalMoney;
    public GameObject button;

    private float speed;
    private float totalMoneyCurr;
    private int totalMoneyCount;


    private ScorePhase scorePhase = ScorePhase.none;


    public void Show()
    {
        gameObject.SetActive(true);
    }


    void OnEnable()
    {
        overtakes.text = GameController.instance.playerObj.overTaked.ToString();

        int money = (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);
        moneyText.text = money.ToString();


        // The reward is overtakes * Global.dailyReward, doubled for either double-money flag and
        // doubled again in night_city. Example: 5 overtakes at 10 gives 50, or 200 with both
        // doublings.
        totalMoneyCount = GameController.instance.playerObj.overTaked * Global.dailyReward;
        if (PlayerPrefs.GetInt("doubleMoney", 0) == 1 || PlayerPrefs.GetInt("doubleMoneyNoAds", 0) == 1)
        {
            totalMoneyCount *= 2;
        }
        if (Global.sceneType == Global.SceneType.night_city)
        {
            totalMoneyCount *= 2;
        }

        setNewMoney();
    }

    void setNewMoney()
    {
        ShopManager.instance.CreditBalance(totalMoneyCount, ShopManager.CurrencyType.soft);
        moneyText.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft).ToString();

        // afterCounting makes the next Update show the button and switch the phase to none.
        scorePhase = ScorePhase.afterCounting;
        totalMoney.text = totalMoneyCount.ToString();
    }

    void StartCounting()
    {
        scorePhase = ScorePhase.counting;
        // The rate is set so the count finishes over the length of the coin sound.
        speed = totalMoneyCount / SoundManager.instance.GetCoinSoundLength();
    }





    void Update()
    {
        if (scorePhase == ScorePhase.none)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape is ignored while the loading window is open.
                if(!GameInterface.instance.loadingWindow.activeSelf)
                    GameInterface.instance.OpenGarage();
            }
        }


        if (scorePhase == ScorePhase.counting)
        {
            totalMoneyCurr += Time.deltaTime * speed;
            // Clamps the last frame's overshoot and credits the full total once.
            if (totalMoneyCurr >= totalMoneyCount)
            {
                totalMoneyCurr = totalMoneyCount;
                ShopManager.instance.CreditBalance(totalMoneyCount, ShopManager.CurrencyType.soft);
                moneyText.text = ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft).ToString();

                scorePhase = ScorePhase.afterCounting;
            }
            totalMoney.text = ((int)totalMoneyCurr).ToString();
        }
        else if (scorePhase == ScorePhase.afterCounting)
        {
            // Show Restart and Menu button.
            button.SetActive(true);
            scorePhase = ScorePhase.none;
        }
    }
}
