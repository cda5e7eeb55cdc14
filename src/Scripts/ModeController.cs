/*
 * Shows the saved story progress against the total stage count. Before the first race it also
 * displays a hand object and disables the mode buttons.
 */
using UnityEngine;

public class ModeController : MonoBehaviour {

    public TextMesh storyProgress;

    [SerializeField]
    Collider[] _Buttons;

    [SerializeField]
    GameObject _Hand;

    private void OnEnable()
    {
        // The text reads as saved/total. For example, "3/20" means the saved progress is 3 and the
        // TSV lists 20 stages.
        storyProgress.text = string.Format("{0}/{1}",PlayerPrefs.GetInt("storyProgress", 0), InGameTSVManager.instance.StagesCount);
    }

    private void Start()
    {
        // On the first run, each button's parent is pushed to local z 100 and its collider is
        // disabled, so it cannot be clicked.
        if (Global.RacesPlayed == 0)
        {
            Vector3 p = Vector3.zero;
            _Hand.SetActive(true);

            for (int i = 0; i < _Buttons.Length; i++)
            {
                p = _Buttons[i].transform.parent.localPosition;
                p.z = 100;
                _Buttons[i].transform.parent.localPosition = p;
                _Buttons[i].enabled = false;
            }
        }
    }

}
