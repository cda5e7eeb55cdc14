using UnityEngine;

/// <summary>
/// After a lost story stage, offers to skip it: paying the stage's hard-currency skip cost opens the next stage.
/// </summary>
public class SkipWindow : MonoBehaviour
{
    public TextMesh costText;

    [System.NonSerialized]
    public bool isShow;

    private int stage;
    private int cost;

    public void TryShowPopup()
    {
        isShow = false;
        stage = StageController.s_currentStageID;

        if (!Global.isStoryMode || GameController.instance.StageWon || stage >= 59)
            return;

        // The next stage is already open: nothing to skip.
        if (StarsController.GetStarsStatic(stage + 1) >= 0)
            return;

        cost = InGameTSVManager.instance.GetSkipCost(stage);
        if (cost <= 0)
            return;

        costText.text = cost.ToString();
        isShow = true;
        gameObject.SetActive(true);
    }

    // Button by name.
    void Skip()
    {
        if (!ShopManager.instance.DebitBalance(cost, ShopManager.CurrencyType.hard))
            return;

        PlayerPrefs.SetInt("stage" + (stage + 1), Mathf.Max(StarsController.GetStarsStatic(stage + 1), 0));
        PlayerPrefs.SetInt("storyProgress", Mathf.Max(PlayerPrefs.GetInt("storyProgress", 0), stage + 1));
        Close();
    }

    // Button by name.
    void Close()
    {
        isShow = false;
        gameObject.SetActive(false);
    }
}
