/*
 * Rating window with three panels: main, feedback and thanks. OnEnable opens main and reads the
 * reward amounts. Send opens the share sheet with the typed message, and a second later ShowThank
 * records the rating, credits both rewards and switches to thanks. RateLater and Claim close the
 * window.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewRaterWindow : RaterWindow
{
    public GameObject main;
    public GameObject feedback;
    public GameObject thanks;
    public Text message;
    public TextMesh[] hardText;
    public TextMesh[] softText;
    int hard = 0;
    int soft = 0;

    void OnEnable()
    {
        main.SetActive(true);
        feedback.SetActive(false);
        thanks.SetActive(false);


        hard = StandardRater.Instance.RateRewardHard;
        soft = StandardRater.Instance.RateRewardSoft;

        foreach (var item in hardText)
        {
            // "N0" prints whole numbers with the culture's group separator, so 1500 becomes
            // "1,500" in an English culture.
            item.text = hard.ToString("N0");
        }

        foreach (var item in softText)
        {
            item.text = soft.ToString("N0");
        }
    }

    public void FeedbackClick()
    {
        main.SetActive(false);
        feedback.SetActive(true);
        thanks.SetActive(false);
    }


    void RateHigh()
    {
        StandardRater.Instance.HighAction();

        ShopManager.instance.CreditBalance(soft, ShopManager.CurrencyType.soft);
        ShopManager.instance.CreditBalance(hard, ShopManager.CurrencyType.hard);

        MenuController.instance.UpdateMoney();

        main.SetActive(false);
        feedback.SetActive(false);
        thanks.SetActive(true);
    }

    public void RateLater()
    {
        // No "not now" is recorded once the thanks panel is showing, that is, after the reward was
        // paid.
        if (!thanks.activeSelf)
            StandardRater.Instance.NoAction();
        gameObject.SetActive(false);
    }

    public void Claim()
    {
        gameObject.SetActive(false);
    }

    public void Send()
    {
        // While a ShowThank call is pending, further presses return here, so repeat taps within
        // that second neither share again nor queue another payout.
        if (IsInvoking("ShowThank"))
            return;

        string mail = StandardRater.Instance.RaterFeedbackMail;
        string subject = "Feedback";
        string body = message.text.ToString();
        string imagePath = null;
        bool requestMultiple = true;

        SharePlugin.Share(mail, subject, body, imagePath, requestMultiple);

        Invoke("ShowThank",1f);
    }

    public void ShowThank()
    {
        StandardRater.Instance.HighActionWithoutRedirection();

        ShopManager.instance.CreditBalance(soft, ShopManager.CurrencyType.soft);
        ShopManager.instance.CreditBalance(hard, ShopManager.CurrencyType.hard);

        MenuController.instance.UpdateMoney();
        
        main.SetActive(false);
        feedback.SetActive(false);
        thanks.SetActive(true);
    }
}
