using System;

// What a shop slot shows: a motorcycle, soft or hard currency, VIP points, or a case (variant1 normal, variant2 premium).
public enum ShopAmountType
{
	motorcycle,
	soft,
	hard,
	vip,
	variant1,
	variant2
}
