using System;
using UnityEngine;

// The background a shop slot shows for one kind of content (ShopControllerNew.spritesBackground, read by ShopItemSlot.InitIconBg).
[Serializable]
public class ShopItemSprite
{
	public ShopAmountType type;

	public Sprite background;
}
