/*
 * Stores integer balances per currency in PlayerPrefs, one key per currency name; a missing key
 * reads as 0.
 */
using UnityEngine;

public class VirtualCurrencyManager
{
	public static int GetCurrencyBalance(string currency)
	{
		return PlayerPrefs.GetInt(string.Format("com.outlinegames.unibill.currencies.{0}.balance", currency));
	}

	public static bool DebitBalance(string currency, decimal amount)
	{
		int num = PlayerPrefs.GetInt(string.Format("com.outlinegames.unibill.currencies.{0}.balance", currency), 0);
		// The check compares against the full decimal but only the integer part is subtracted, so
		// debiting 2.7 from 3 succeeds and leaves 1. When funds are short it returns false and
		// changes nothing.
		if ((decimal)num >= amount)
		{
			num -= (int)amount;
			PlayerPrefs.SetInt(string.Format("com.outlinegames.unibill.currencies.{0}.balance", currency), num);
			return true;
		}
		return false;
	}

	public static bool CreditBalance(string currency, decimal amount)
	{
		int num = PlayerPrefs.GetInt(string.Format("com.outlinegames.unibill.currencies.{0}.balance", currency), 0);
		// The amount is truncated the same way, and success is always reported.
		num += (int)amount;
		PlayerPrefs.SetInt(string.Format("com.outlinegames.unibill.currencies.{0}.balance", currency), num);
		return true;
	}
}
