/*
 * Maps Unity's reported system language to the short ids passed to LocalizationManager.SwitchTo,
 * falling back to a caller-given id.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocalizationUtils : MonoBehaviour 
{
	/// <summary>
	/// Languages not listed, such as Swedish, never match; SystemLanguage.Unknown maps to "xx",
	/// which SwitchTo replaces with "en" unless settings define it.
	/// </summary>
	public static readonly Dictionary<SystemLanguage, string> langToIdMap = new Dictionary<SystemLanguage, string>()
	{
		{SystemLanguage.English, "en"},
		{SystemLanguage.Polish, "pl"},
		{SystemLanguage.German, "de"},
		{SystemLanguage.Danish, "dk"},
		{SystemLanguage.Spanish, "es"},
		{SystemLanguage.French, "fr"},
		{SystemLanguage.Indonesian, "id"},
		{SystemLanguage.Italian, "it"},
		{SystemLanguage.Japanese, "jp"},
		{SystemLanguage.Korean, "ko"},
		{SystemLanguage.Dutch, "nl"},
		{SystemLanguage.Portuguese, "pt"},
		{SystemLanguage.Russian, "ru"},
		{SystemLanguage.Thai, "th"},
		{SystemLanguage.Turkish, "tr"},
		{SystemLanguage.Chinese, "zh"},
		{SystemLanguage.ChineseSimplified, "zhs"},
		{SystemLanguage.ChineseTraditional, "zht"},
		{SystemLanguage.Arabic, "ar"},
		{SystemLanguage.Unknown, "xx"},
	};

	public static string GetSystemLanguageId(string defaultLanguageId)
	{
		// E.g. a German device returns "de"; a Greek one returns defaultLanguageId.
		return langToIdMap.ContainsKey(Application.systemLanguage) ? langToIdMap[Application.systemLanguage] : defaultLanguageId;
	}
}
