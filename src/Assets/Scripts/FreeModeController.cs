/*
 * Shows the saved best scores of three modes. Before any race has been played, it also shows the
 * hand object and, for each listed button, moves its parent to depth 100 and disables its collider
 * so it can't be touched.
 */
using UnityEngine;

public class FreeModeController : MonoBehaviour
{
    public TextMesh oneWayScoreText;
    public TextMesh twoWayScoreText;
    public TextMesh timeScoreText;

    [SerializeField] Collider[] _Buttons = null;
    [SerializeField] GameObject _Hand = null;

    // Use this for initialization
    void Start()
    {
        oneWayScoreText.text = PlayerPrefs.GetInt("scoreOneWay", 0).ToString();
        twoWayScoreText.text = PlayerPrefs.GetInt("scoreTwoWay", 0).ToString();
        timeScoreText.text = PlayerPrefs.GetInt("scoreTime", 0).ToString();

        if (Global.RacesPlayed == 0)
        {
            Vector3 buttonPos = Vector3.zero;
            _Hand.SetActive(true);

            for (int i = 0; i < _Buttons.Length; ++i)
            {
                buttonPos = _Buttons[i].transform.parent.localPosition;
                buttonPos.z = 100;
                _Buttons[i].transform.parent.localPosition = buttonPos;
                _Buttons[i].enabled = false;
            }
        }
    }
}
