/*
 * Stores one case ID in PlayerPrefs, with -1 meaning no case is available; removal writes -1
 * instead of deleting the key.
 */
using UnityEngine;

public class CaseManager
{
	public const string prefsCaseID = "_prefsCaseID";

	public static bool isAvailableCase
	{
		get
		{
			return PlayerPrefs.GetInt("_prefsCaseID", -1) != -1;
		}
	}

	public static int availableCaseID
	{
		get
		{
			return PlayerPrefs.GetInt("_prefsCaseID", -1);
		}
		set
		{
			PlayerPrefs.SetInt("_prefsCaseID", value);
		}
	}

	public static void RemoveBoxID()
	{
		PlayerPrefs.SetInt("_prefsCaseID", -1);
	}
}
