/*
 * One row of the elimination list. It shows a place with its English suffix, the racer's name and
 * a sprite. UpdateItem is called every frame and eases the row sideways: the local player's row
 * moves 20 units left of its start, others return to the start. Elimination dims the row.
 */
using UnityEngine;
using System;

[System.Serializable]
public class EliminationListItem : MonoBehaviour
{
    public TextMesh posText;
    public TextMesh nameText;
    public SpriteRenderer spriteRenderer;

    /// <summary>
    /// Place shown by this row, assigned once by EliminationList or SetPost.
    /// </summary>
    [HideInInspector]
    public int pos;

    private float posTextStartX;
    private float spriteRendererStartX;

    private float posTextStartLocalX;
    private float spriteRendererStartLocalX;

    /// <summary>
    /// Unity calls OnEnable before Start on first activation; this flag keeps OnEnable from moving
    /// the row to start positions that are not recorded yet.
    /// </summary>
    private bool init = false;

    /// <summary>
    /// Alpha values on a 0-255 scale; they are divided by 255 for Color, so 100 gives about 0.39.
    /// </summary>
    public float normal = 255f;
    public float elimination = 100f;
    private float offset = -20f;

    public void SetPost(int i)
    {
        pos = i;
    }

    void Start()
    {
        posText.color = new Color(posText.color.r, posText.color.g, posText.color.b, normal / 255f);
        nameText.color = new Color(nameText.color.r, nameText.color.g, nameText.color.b, normal / 255f);
        spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, normal / 255f);

        // World-space x at Start, used as the target for rows that are not the local player.
        posTextStartX = posText.transform.position.x;
        spriteRendererStartX = spriteRenderer.transform.position.x;

        // store local
        posTextStartLocalX = posTextStartX + offset;
        spriteRendererStartLocalX = spriteRendererStartX + offset;

        init = true;
    }

    void OnEnable()
    {
        if (!init)
        {
            return;
        }

        // Snaps the row back to its start position each time it is re-enabled, undoing any earlier
        // slide.
        posText.transform.position = new Vector3(posTextStartX, posText.transform.position.y, posText.transform.position.z);
        spriteRenderer.transform.position = new Vector3(spriteRendererStartX, spriteRenderer.transform.position.y, spriteRenderer.transform.position.z);
    }

    public void Elimination()
    {
        // color alpha set
        posText.color = new Color(posText.color.r, posText.color.g, posText.color.b, elimination / 255f);
        nameText.color = new Color(nameText.color.r, nameText.color.g, nameText.color.b, elimination / 255f);
        spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, elimination / 255f);
    }

    public void UpdateItem(CarIE car)
    {
        gameObject.SetActive(true);

        string postfix = "st";
        // Place 1 keeps "st" and places 4 and above get "th"; the text is like "2 nd", with a
        // space.
        if (pos == 2)
            postfix = "nd";
        else if (pos == 3)
            postfix = "rd";
        else if (pos > 3)
            postfix = "th";

        posText.text = pos + " " + postfix;
        nameText.text = car.GetName().ToUpper();

        float textPosX = 0f;
        float spritePosX = 0f;

        // Moves at most 50 units per second, so the 20-unit shift takes about 0.4 seconds.
        float maxMoveInThisFrame = 50f * Time.deltaTime;

        if (car.IsLocalPlayer())
        {
            textPosX = Mathf.MoveTowards(posText.transform.position.x, posTextStartLocalX, maxMoveInThisFrame);
            spritePosX = Mathf.MoveTowards(spriteRenderer.transform.position.x, spriteRendererStartLocalX, maxMoveInThisFrame);
        }
        else
        {
            textPosX = Mathf.MoveTowards(posText.transform.position.x, posTextStartX, maxMoveInThisFrame);
            spritePosX = Mathf.MoveTowards(spriteRenderer.transform.position.x, spriteRendererStartX, maxMoveInThisFrame);
        }

        posText.transform.position = new Vector3(textPosX, posText.transform.position.y, posText.transform.position.z);
        spriteRenderer.transform.position = new Vector3(spritePosX, spriteRenderer.transform.position.y, spriteRenderer.transform.position.z);
    }
}
