/*
 * One leaderboard row. It looks up its child visuals by name in Awake, then formats name, score
 * and rank. The selected row alone keeps its collider, so only it opens the player profile when
 * tapped.
 */
using UnityEngine;

public class FieldUI : MonoBehaviour
{
    [SerializeField] private Color[] _Colors;
    [SerializeField] private Sprite[] _PositionSprites;

    [SerializeField] private SpriteRenderer avatar_img;
    [SerializeField] private SpriteRenderer leader_img;
    [SerializeField] private TextMesh name_txt;
    [SerializeField] private TextMesh position_txt;

    [SerializeField] private GameObject selection;
    
    private bool _Initialized;

    private void Awake()
    {
        _Initialized = false;
        // Init replaces the serialized references with children named "avatar_img", "leader_img",
        // "name_txt", "position_txt" and "selection", so those children must exist.
        Init();
    }

    public void UpdateField(string playername, int score, int rank)
    {
        var scoreCount = score.ToString().Length;
        // Counts the raw digits, not the formatted text: a 20-character name with score 1500 gives
        // 24 > 23, so the name is cut to 18 characters plus "...".
        if (playername.Length + scoreCount > 23)
        {
            playername = playername.Substring(0, 22 - scoreCount) + "...";
        }
        position_txt.text = rank != 0 ? rank.ToString() : "-";
        // Ranks above 4 share the last sprite and rank 0 uses the first, so at least five sprites
        // are needed.
        leader_img.sprite = _PositionSprites[Mathf.Clamp(rank, 0, 4)];
        // A score of zero or less is left out; others get thousands separators.
        name_txt.text = playername + (score > 0 ? " - " + score.ToString("N0") : string.Empty);
    } 
    
    public void Select(bool selected)
    {
        selection.SetActive(selected);
        // Only the selected row keeps a collider, so touches reach only that row.
        GetComponent<BoxCollider>().enabled = selected;
        name_txt.color = selected ? Color.white : new Color(0.88f, 0.51f, 0.07f); 
    }

    public void UpdateAvatar(Texture2D image)
    {
        if (image != null)
        {
            avatar_img.enabled = true;
            // Pixels per unit is 2, so the sprite's world size is half the texture's pixel size.
            avatar_img.sprite = Sprite.Create(image, new Rect(0, 0, image.width, image.height), new Vector2(0.5f, 0.5f), 2);
            AvatarsCache.Instance.AddAvatar(image);
        }
    }

    public void HideAvatar()
    {
        avatar_img.enabled = false;
    }

    public void ShowPlayer()
    {
        // Ignores the tap unless this row's selection is visible.
        if (!selection.activeInHierarchy)
        {
            return;
        }
        
        LeaderboardUI.instance.ShowPlayerProfile();
    }

    private void Init()
    {
        avatar_img = transform.Find("avatar_img").GetComponent<SpriteRenderer>();
        leader_img = transform.Find("leader_img").GetComponent<SpriteRenderer>();
        name_txt = transform.Find("name_txt").GetComponent<TextMesh>();
        position_txt = transform.Find("position_txt").GetComponent<TextMesh>();
        selection = transform.Find("selection").gameObject;

        _Initialized = true;
    }

    public bool IsInitialized => _Initialized;
}
