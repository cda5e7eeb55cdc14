/*
 * Switches a sprite's tint between two serialized colours, either by flipping an internal flag or
 * by setting it outright. The flag starts false, so the first Toggle gives the active colour.
 * Awake replaces the serialized renderer reference with the object's own SpriteRenderer, and the
 * context menu entry fills it in the editor.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class ToggleColor : MonoBehaviour {
	[SerializeField]
	private Color _ActiveColor;

	[SerializeField]
	private Color _InactiveColor;

	[SerializeField]
	private SpriteRenderer spriteRenderer;

	private bool _IsActive;

	private void Awake() {
		spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
	}

	public void Toggle() {
		_IsActive = !_IsActive;
		spriteRenderer.color = _IsActive ? _ActiveColor : _InactiveColor;
	}

	public void SetActive(bool active) {
		_IsActive = active;
		spriteRenderer.color = active ? _ActiveColor : _InactiveColor;
	}

	[ContextMenu("Set Renderer")]
	private void SetRenderer() {
		spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
	}
}
