/*
 * Basic rater window that reports the player's choice to StandardRater and closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class RaterWindow : MonoBehaviour, IRaterWindow
{
    /// <summary>
    /// 0 is "not now", 1 is low and 2 is high. Any other value changes nothing and leaves the
    /// window open.
    /// </summary>
    public void RateAction(int i)
    {
        switch (i)
        {
            case 0:
                StandardRater.Instance.NoAction();
                gameObject.SetActive(false);
                break;

            case 1:
                StandardRater.Instance.LowAction();
                gameObject.SetActive(false);
                break;

            case 2:
                StandardRater.Instance.HighAction();                
                gameObject.SetActive(false);
                break;

            default:
                break;
        }
    }

    void RateHigh()
    {

        StandardRater.Instance.HighAction();
        gameObject.SetActive(false);
        Invoke("ShowThanks", 1f);
    }

    void RateLow()
    {
        StandardRater.Instance.LowAction();
        gameObject.SetActive(false);
        Invoke("ShowThanks", .5f);
    }

    /// <summary>
    /// Same effect as RateAction(0).
    /// </summary>
    public void RateLater() 
    {
		StandardRater.Instance.NoAction();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Opens a one-button popup with the localized feedback text; its button calls
    /// CloseOneButtonPopup.
    /// </summary>
    void ShowThanks()
    {
        MenuController.instance.ShowOneButtonPopup(Translations.Get("rater_feedack"), Translations.Get("button_ok"), MenuController.instance.CloseOneButtonPopup);
    }
}
