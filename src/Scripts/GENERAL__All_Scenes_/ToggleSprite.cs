/*
 * Switches a SpriteRenderer between two serialized sprites. Toggle flips an internal flag, which
 * starts false. SetActive stores the flag at once but applies the sprite through a coroutine, so
 * it can be called before Awake has found the renderer.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(SpriteRenderer))]
public class ToggleSprite : MonoBehaviour {
	[SerializeField]
	private Sprite _ActiveSprite;

	[SerializeField]
	private Sprite _InactiveSprite;

	SpriteRenderer spriteRenderer;

	private bool _IsActive;

	void Awake() {
		spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
	}

	public void Toggle() {
		_IsActive = !_IsActive;
		spriteRenderer.sprite = _IsActive ? _ActiveSprite : _InactiveSprite;
	}

	public void SetActive(bool active) {
		_IsActive = active;
		// The flag is set right away, so a Toggle that follows works from the new state even if
		// the sprite hasn't changed yet.
		StartCoroutine(WaitForInstanceAndSetActive(active));
	}

	private IEnumerator WaitForInstanceAndSetActive(bool active) {
		// Checks once per frame until Awake has assigned the renderer.
		while(spriteRenderer == null)
			yield return null;

		spriteRenderer.sprite = active ? _ActiveSprite : _InactiveSprite;
	}

	[ContextMenu("Set Renderer")]
	private void SetRenderer() {
		spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
	}
}
