/*
 * Shows exactly one of four states on the stage play button (default, completed, locked, offline),
 * chosen by race mode, stage completion, VIP unlock and connectivity. Refresh runs on enable and
 * again whenever a stage or mode is selected or an item is bought; NewtorkStateChange reacts to
 * connectivity events. The handlers are added in OnEnable and removed in OnDisable, so a hidden
 * button gets no callbacks.
 */
using UnityEngine;

public class ButtonPlayStage : MonoBehaviour
{
    public GameObject defaultObj;
    public GameObject complateObj;
    public GameObject lockedObj;
    public GameObject offlineObj;

    private void OnEnable()
    {
        Refresh();

        StageMenu.selectStage += Refresh;
        StageMenu.selectMode += Refresh;

        Connectivity.networkStateChange += NewtorkStateChange;

        ShopControllerNew.buyItem += Refresh;
    }

    private void Update()
    {
        // Keyboard N and M call the network handler as if the connection had dropped or come back.
        if(Input.GetKeyUp(KeyCode.N))
        {
            NewtorkStateChange(false);
        }

        if (Input.GetKeyUp(KeyCode.M))
        {
            NewtorkStateChange(true);
        }
    }

    private void OnDisable()
    {
        StageMenu.selectStage -= Refresh;
        StageMenu.selectMode -= Refresh;

        Connectivity.networkStateChange -= NewtorkStateChange;
        ShopControllerNew.buyItem -= Refresh;

    }

    public void Refresh()
    {
        // Checks run in order: a completed story stage takes priority over the multiplayer, VIP
        // and default branches.
        if (Global.isStoryMode && ObjectivesController.StageIsCompleted(StageController.s_currentStageID))
        {
            defaultObj.SetActive(false);
            complateObj.SetActive(true);
            lockedObj.SetActive(false);
            offlineObj.SetActive(false);
        }
        else if (Global.isMultiplayerMode)
        {
            // In multiplayer mode the play button appears only while online; otherwise the offline
            // object replaces it.
            bool isInternet = Connectivity.IsInternetConnected();

            defaultObj.SetActive(isInternet);
            complateObj.SetActive(false);
            lockedObj.SetActive(false);
            offlineObj.SetActive(!isInternet);
        }
        else if (Global.isVipMode && !InGameTSVManager.instance.GetVipModeLevelCap().vip_mode_unlock)
        {
            defaultObj.SetActive(false);
            complateObj.SetActive(false);
            lockedObj.SetActive(true);
            offlineObj.SetActive(false);
        }
        else
        {
            defaultObj.SetActive(true);
            complateObj.SetActive(false);
            lockedObj.SetActive(false);
            offlineObj.SetActive(false);
        }
    }

    public void NewtorkStateChange(bool result)
    {
        // Connectivity events only change the button in multiplayer mode; other modes ignore them.
        if (Global.isMultiplayerMode)
        {
            bool isInternet = result;
            defaultObj.SetActive(isInternet);
            complateObj.SetActive(false);
            lockedObj.SetActive(false);
            offlineObj.SetActive(!isInternet);
        }
    }
}
