/*
 * One map or weather choice in the custom race window. A touch release sends its type and mapID to
 * the window, and Selected tints it with one of two colours. mapID is used as the index for
 * weather entries as well as maps.
 */
using UnityEngine;

public class VipModeWindowsSelect : Touchable {
	public VipModeWindows control;
	public Color selected;
	public Color unselected;
	public TypeVipModeWindowsSelect type;
	public int mapID;

	SpriteRenderer spriteRenderer;

	void Awake () 
	{
		spriteRenderer = GetComponent <SpriteRenderer> ();
	}

	public override void OnTouchUp ()
	{
		control.Selected (type, mapID);
	}

	public void Init (TypeVipModeWindowsSelect type, int mapID)
	{
		this.type = type;
		this.mapID = mapID;
	}

	public void Selected(bool active)
	{
		spriteRenderer.color = active ? selected : unselected;
	}
}
