using UnityEngine;

/// <summary>
/// One mission line: icon, name and "progress / condition", with a check mark once the condition is reached.
/// </summary>
public class MissionUI : MonoBehaviour
{
    public TextMesh nameText;
    public TextMesh progressText;
    public SpriteRenderer icon;
    public GameObject check;

    public void Set(string missionName, int condition, int progress, Sprite sprite)
    {
        nameText.text = missionName;
        icon.sprite = sprite;
        SetProgess(progress, condition);
    }

    public void SetProgess(int progress, int condition)
    {
        progress = Mathf.Min(progress, condition);
        progressText.text = progress.ToString("N0") + " / " + condition.ToString("N0");
        if (check != null)
        {
            check.SetActive(progress >= condition);
        }
    }
}
