/*
 * While online, shows step1 outside multiplayer mode and step2 in it; offline, it hides both. It
 * refreshes on enable, when a mode is selected and when the network state changes.
 */
using UnityEngine;

public class TutorialMultiplayer : MonoBehaviour {
    public GameObject step1, step2;

    private void OnEnable () {
        StageMenu.selectMode += Refresh;
        Connectivity.networkStateChange += NetworkRefresh;
        Refresh ();
    }

    private void OnDisable () {
        StageMenu.selectMode -= Refresh;
        Connectivity.networkStateChange -= NetworkRefresh;
    }

    /// <summary>
    /// Getting the connection back does not bring the steps back; only the next Refresh does.
    /// </summary>
    public void NetworkRefresh (bool network) {
        if (!network) {
            step1.SetActive (false);
            step2.SetActive (false);
        }
    }

    private void Refresh () {
        if (Connectivity.IsInternetConnected ()) {
            step1.SetActive (!Global.isMultiplayerMode);
            step2.SetActive (Global.isMultiplayerMode);
        } else {
            NetworkRefresh (false);
        }
    }
}
