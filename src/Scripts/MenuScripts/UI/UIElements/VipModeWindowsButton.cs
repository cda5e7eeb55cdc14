/*
 * One level button in a custom race settings row: a touch release sends its type and level to the
 * owning window, and Selected swaps its sprite between the two serialized ones.
 */
using UnityEngine;

public class VipModeWindowsButton : Touchable {
	public VipModeWindows control;
	public Sprite selected;
	public Sprite unselected;
	public TypeVipModeWindowsButton type = TypeVipModeWindowsButton.none;
	public int level;

	SpriteRenderer spriteRenderer;

	void Awake () 
	{
		spriteRenderer = GetComponent <SpriteRenderer> ();
	}

	public override void OnTouchUp ()
	{
		// Reports on release rather than on touch down; the base touch-down sound still plays.
		control.Clicked (type, level);
	}

	public void Init (TypeVipModeWindowsButton type, int lvl)
	{
		this.type = type;
		level = lvl;
	}

	public void Selected(bool active)
	{
		// Passing true shows the unselected sprite, the opposite of what the parameter name
		// suggests; VipModeWindows.Refresh passes true for levels above the choice.
		spriteRenderer.sprite = active ? unselected : selected;
	}
}
