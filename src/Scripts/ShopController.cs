/*
 * Runs the shop screen. It sets flag toggles from the TSV, and logs a Facebook app event each time
 * the shop is enabled. It hides purchase buttons for products already owned. The buttons are
 * checked from PlayerPrefs on every physics step and are never re-shown here.
 */
using UnityEngine;
using Facebook.Unity;

public class ShopController : MonoBehaviour
{

    public GameObject buttonNoAds;
    public GameObject buttonDoubleMoney;
    public GameObject buttonNoAdsDoubleMoney;

    [SerializeField]
    FlagToggle[] _Flags;


    private void Awake()
    {
        for (int i = 0; i < _Flags.Length; i++)
        {
            // Each flag's type comes from the TSV label id at the same index.
            _Flags[i].SetFlag((FlagToggle.FlagType)InGameTSVManager.instance.LabelID(i));
        }
    }

    private void OnEnable()
    {
        FB.LogAppEvent("shop_entry");
    }

    void FixedUpdate()
    {
        // Owning the bundle hides all three buttons.
        if (PlayerPrefs.GetInt("doubleMoneyNoAds", 0) == 1)
        {
            buttonNoAds.SetActive(false);
            buttonDoubleMoney.SetActive(false);
            buttonNoAdsDoubleMoney.SetActive(false);
        }
        else
        {
            // Owning either single item also hides the bundle button.
            if (PlayerPrefs.GetInt("noAds", 0) == 1)
            {
                buttonNoAds.SetActive(false);
                buttonNoAdsDoubleMoney.SetActive(false);
            }

            if (PlayerPrefs.GetInt("doubleMoney", 0) == 1)
            {
                buttonDoubleMoney.SetActive(false);
                buttonNoAdsDoubleMoney.SetActive(false);
            }
        }
    }
}
