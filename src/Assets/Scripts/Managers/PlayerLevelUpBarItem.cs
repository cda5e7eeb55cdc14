/*
 * Shows the level label and experience bar on a menu item. Awake reads the level, current-level
 * experience and requirement from PlayerLevelManager, creating it if needed; the label gets the
 * "LV. " prefix only when prefix is set.
 */
using UnityEngine;

public class PlayerLevelUpBarItem : MonoBehaviour {
    public GameObject playerLevelUpBarItem;
    public TextMesh lvlLabel;
    public PlayerLevelProgressBar playerLevelProgressBar;
    public bool prefix = true;

    void Awake() {
        Show();
        SetLevelValues(PlayerLevelManager.Instance.PlayerLevel, PlayerLevelManager.Instance.PlayerExpCurrentLevel, PlayerLevelManager.Instance.LevelUpExpNeeded(PlayerLevelManager.Instance.PlayerLevel));
    }
    public void Show() {
        playerLevelUpBarItem.SetActive(true);
    }
    public void Hide() {
        playerLevelUpBarItem.SetActive(false);
    }
    public void SetLevelValues(int playerLevel, int expCurrLvl, int expForLevelUp) {
        lvlLabel.text = prefix ? "LV. " : string.Empty;
        lvlLabel.text += playerLevel.ToString();

        playerLevelProgressBar.SetBar(expCurrLvl, expForLevelUp);
    }
}
