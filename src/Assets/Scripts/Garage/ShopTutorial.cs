/*
 * Shows the shop tutorial hint while ShopControllerNew.ShowTutorial() returns true, and refreshes
 * on enable and each time endTutorial fires.
 */
using UnityEngine;

public class ShopTutorial : MonoBehaviour {
    public GameObject tutorialObject;
    public GameObject tutorialObject2;

    private void OnEnable () {
        Refresh ();
        ShopControllerNew.endTutorial += Refresh;
    }

    private void OnDisable () {
        ShopControllerNew.endTutorial -= Refresh;
    }

    public void Refresh () {
        // This reads tutorialObject's state before the next line changes it, so the second hint
        // depends on whether the first one was showing before this refresh.
        tutorialObject2.SetActive (tutorialObject.activeSelf && Global.FinisShopTutorial);
        tutorialObject.SetActive (ShopControllerNew.ShowTutorial ());
    }
}
