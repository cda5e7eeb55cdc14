/*
 * Static helpers converting between Unity's system language names, short codes, and upper-case
 * display names. Init stores the device language name and its short code; GetCurrentLang reads the
 * code saved under the "lang" PlayerPrefs key and returns a display name; LangVal maps the "en2"
 * code to "en". Unrecognised input falls back to English in both switches.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

public static class LanguageController
{
	public static string systemLanguage = "English";
	public static string systemLangShort = "";

	private static Dictionary <string, int> acd;
	private static Dictionary <string, int> ace;

	public static void Init()
	{
		// ToString of the SystemLanguage enum gives names like "German", matching GetShort's
		// cases.
		systemLanguage = Application.systemLanguage.ToString ();
		systemLangShort = GetShort (systemLanguage);
	}

	public static string GetShort(string langLong)
	{
		string result = string.Empty;
		switch (langLong) 
		{
			case "English": result = "en"; break;
			case "German": result = "de"; break;
			case "Spanish": result = "es"; break;
			case "Hungarian": result = "hu"; break;
			case "French": result = "fr"; break;
			case "Indonesian": result = "id"; break;
			case "Italian": result = "it"; break;
			case "Dutch": result = "nl"; break;
			case "Polish": result = "pl"; break;
			case "Portuguese": result = "pt"; break;
			case "Russian": result = "ru"; break;
			case "Thai": result = "th"; break;
			case "Turkish": result = "tu"; break;
			case "Vietnamese": result = "vn"; break;
			case "Japanese": result = "jap"; break;
			case "Korean": result = "kor"; break;
			default: result = "en"; break;
		}
		return result;
	}

	public static string GetCurrentLang()
	{
		// An unset key returns the empty string and so reads as ENGLISH.
		string shortName = PlayerPrefs.GetString ("lang", string.Empty);
		string result = string.Empty;
		switch (shortName) 
		{
		case "en": result = "ENGLISH"; break;
		case "de": result = "GERMAN"; break;
		case "es": result = "SPANISH"; break;
		case "hu": result = "HUNGARIAN"; break;
		case "fr": result = "FRENCH"; break;
		case "id": result = "INDONESIAN"; break;
		case "it": result = "ITALIAN"; break;
		case "nl": result = "DUTCH"; break;
		case "pl": result = "POLISH"; break;
		case "pt": result = "PORTUGUESE"; break;
		case "ru": result = "RUSSIAN"; break;
		case "th": result = "THAI"; break;
		case "tr": result = "TURKISH"; break;
		case "vn": result = "VITNAMESE"; break;
		// Besides two-letter codes, longer codes such as "brazil", "kor" and "jap" are accepted.
		case "brazil": result = "BRAZILIAN"; break;
		case "kor": result = "KOREAN"; break;
		case "jap": result = "JAPANESE"; break;
		default: result = "ENGLISH"; break;
		}
		return result;
	}

	public static string LangVal(string langShort)
	{
		// Every other code passes through unchanged.
		if (langShort == "en2")
		{
			return "en";
		}
		else
		{
			return langShort;
		}
	}
}
