/*
 * Centres a strikethrough sprite on a TextMesh's rendered bounds at z -1, and widens it when the
 * text is not exactly three characters. It reruns each time ShopControllerNew.initItem fires, so
 * it follows price changes.
 */
using UnityEngine;

public class StrikethroughTextSprite : MonoBehaviour {
    public TextMesh text;
    private MeshRenderer textRenderer;

    private void Awake () {
        textRenderer = text.GetComponent<MeshRenderer> ();
    }
    private void OnEnable () {
        Refresh ();
        ShopControllerNew.initItem += Refresh;
    }

    private void OnDisable () {
        ShopControllerNew.initItem -= Refresh;
    }

    private void Refresh () {
        gameObject.transform.position = new Vector3 (textRenderer.bounds.center.x, textRenderer.bounds.center.y, -1f);
        // "999" gives width 1, and "1,500" gives 1.2.
        transform.localScale = new Vector3 (text.text.Length == 3 ? 1f : 1.2f, 1f, 1f);
    }

    private void OnDrawGizmos()
    {
        // Awake does not run in the editor, so the renderer is fetched again here before
        // refreshing.
        textRenderer = text.GetComponent<MeshRenderer>();
        Refresh();
    }
}
