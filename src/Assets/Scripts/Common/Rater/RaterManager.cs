/*
 * Persistent holder for the two rater windows. Awake sets the static instance and initialises
 * StandardRater. StandardRater's variant value picks the window: 0 returns the old one, any other
 * value the new one. TryShowing asks StandardRater to show with the first trigger, except while
 * the daily tutorial is available.
 */
using UnityEngine;

public class RaterManager : MonoBehaviour
{
    public static RaterManager instance;

    public RaterWindow raterWindowOld;

    public NewRaterWindow raterWindowNew;
    bool show;
	string[] triggers = new string[] { "show_apprater_1", "show_apprater_2" };

    void Awake()
    {
        instance = this;
        StandardRater.Instance.Init();
        DontDestroyOnLoad(gameObject);
    }

    public IRaterWindow RaterController
    {
        get
        {
            if (StandardRater.Instance.RaterWindowVariant == 0)
                return raterWindowOld;

            return raterWindowNew;
        }
    }

    public GameObject raterWindow
    {
        get
        {
            return (StandardRater.Instance.RaterWindowVariant == 0) ? raterWindowOld.gameObject : raterWindowNew.gameObject;
        }
    }

    public bool TryShowing()
    {
        if (MenuTutorialControler.DailyTutorialAvailable())
        {
            return false;
        }

        return StandardRater.Instance.Show(this.triggers[0]);
    }
}
