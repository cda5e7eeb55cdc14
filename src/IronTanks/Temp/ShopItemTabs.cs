using System;

// The shop's tabs; shop_bundle's shop_bookmark column gives the first four as 0..3 (InGameTSVManager.CreateShopItemParameters).
public enum ShopItemTabs
{
	hard,
	soft,
	special_pack,
	casePack,
	vip
}
