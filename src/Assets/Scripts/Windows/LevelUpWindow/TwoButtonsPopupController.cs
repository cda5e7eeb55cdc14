/*
 * Holds a two-button popup's label and button references for other code to set.
 */
using UnityEngine;

public class TwoButtonsPopupController : MonoBehaviour {
    public TextMesh text, left, right;

    public GameObject normalButton, gpsButton;
}
