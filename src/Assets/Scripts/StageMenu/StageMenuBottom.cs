/*
 * Drives the stage menu's bottom panel: it shows the story, multiplayer or VIP section for the
 * current mode and, in story mode, fills in the three-star reward and free-bike notice. Refresh
 * runs on enable and again whenever a mode or stage is selected or an item is bought, through
 * static events subscribed in OnEnable and removed in OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageMenuBottom : MonoBehaviour
{
    [SerializeField] private Text _3StarsReward;
    [SerializeField] private SlidingPanelByPivot _slidePanel;

    public GameObject multiplayer;
    public GameObject storeMode;
    public GameObject vipMode;

    public GameObject freeBikeInfo;
    
    [Header("Store mode text")] 
    public GameObject text1;
    public GameObject text2;

    public void UpdateReward()
    {
        // Returns early when no stage controller exists or the stage id is negative, leaving the
        // previous text shown.
        if (StageController._CurentStageController == null ||
            StageController.s_currentStageID < 0)
        {
            return;
        }

        // Mirrors the stage's free-bike object; the two store texts show only while that notice is
        // hidden.
        freeBikeInfo.SetActive(StageController._CurentStageController.freeBike.activeSelf); 
        text1.SetActive(!freeBikeInfo.activeSelf);
        text2.SetActive(!freeBikeInfo.activeSelf);

        _3StarsReward.text = InGameTSVManager.instance.GetReward(StageController.s_currentStageID, 3).ToString();

    }

    public void Show(bool show = true, bool instant = false)
    {
        _slidePanel.Slide(show, instant);
    }

    private void OnEnable()
    {
        Refresh();
        
        StageMenu.selectMode += Refresh;
        StageMenu.selectStage += Refresh;
        ShopControllerNew.buyItem += Refresh;
    }

    /// <summary>
    /// Unsubscribing keeps a disabled panel from reacting and stops handlers piling up, since each
    /// OnEnable adds them again.
    /// </summary>
    private void OnDisable()
    {
        StageMenu.selectMode -= Refresh;
        ShopControllerNew.buyItem -= Refresh;
        StageMenu.selectStage -= Refresh;
    }

    private void Refresh()
    {
        // Story mode wins over the other flags; with none set, every section keeps its current
        // state.
        if (Global.isStoryMode)
        {
            UpdateReward();
            multiplayer.SetActive(false);
            storeMode.SetActive(true);
            vipMode.SetActive(false);
            
            // Repeated so the texts follow the notice even when UpdateReward returned early.
            text1.SetActive(!freeBikeInfo.activeSelf);
            text2.SetActive(!freeBikeInfo.activeSelf);
        }
        else if (Global.isMultiplayerMode)
        {
            multiplayer.SetActive(true);
            multiplayer.GetComponent<MultiplayerPagination>().Create();
            storeMode.SetActive(false);
            freeBikeInfo.SetActive(false);
            vipMode.SetActive(false);
        }
        else if (Global.isVipMode)
        {
            multiplayer.SetActive(false);
            storeMode.SetActive(false);
            vipMode.SetActive(true);
            freeBikeInfo.SetActive(false);
        }
    }
}
