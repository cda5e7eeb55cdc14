/*
 * Loads LocalizationSettings from Resources, chooses a language (English when ForceEnglish is set,
 * otherwise the device language) and fills a lookup keyed by string id from that language's
 * LanguageResource. The static constructor runs Init, which reads the saved ForceEnglish flag and
 * switches language. SwitchTo maps a language id to a resource name through the settings, loads
 * the asset only when it differs from the one held, picks its font, and refreshes active
 * LocalizedLabel and LocalizedLabelCanvas components. Get, GetText and GetSize read the lookup,
 * returning null, placeholders or 1 for unknown ids.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class LocalizationManager 
{
	public static string langPrefs = null;
	private const string PrefsKey = "Lang";
	private const string ForcedPrefsKey = "ForcedEn";
	public const string DefaultLangId = "en";

	private const string DefaultLangResourceName = "main";
	private const string TranslationsPath = "Languages";
	private const string SettingsPath = "LocalizationSettings";
	private const string LangResourceNamePrefix = "langres-";
	private const string NoStringPlaceholder = "#ARGH";
	private const string InvalidFormatPlaceholder = "#FOARGH";

	public static string currentLangId = DefaultLangId;
	private static LocalizationSettings settings;
	private static LanguageResource langResource;

	private static Dictionary<string, LocalizedText> localizedStrings = new Dictionary<string, LocalizedText> ();
	private static bool forceEnglish = true;

	static LocalizationManager()
	{
		// Any exception from Init is swallowed so the type still initializes, keeping whatever
		// state was reached before the throw.
		try 
		{
			Init();
		}
		catch (Exception)
		{
			//Ignore
		}
	}

	public static Font CurrentFont { get; private set; }
	public static bool ForceEnglish 
	{ 
		get { return forceEnglish; }
		set
		{ 
			// Assigning the current value does nothing; a real change re-picks the language and
			// persists the flag.
			if (forceEnglish != value)
			{
				forceEnglish = value;
				RefreshLang();
				Save();
			}
		}
	}

	public static void Init()
	{
		settings = Resources.Load<LocalizationSettings>(SettingsPath);

		if (!settings)
			return;

		Load();
		RefreshLang();
	}

	public static bool Has(string id)
	{
		return localizedStrings.ContainsKey(id);
	}

	public static LocalizedText Get(string id)
	{
		LocalizedText t;

		if (localizedStrings.TryGetValue(id, out t))
		{
			return t;
		}

		return null;
	}

	public static float GetSize(string id)
	{
		LocalizedText t;
			
		if (localizedStrings.TryGetValue(id, out t))
		{
				return t.size_mod;
		}
			
		return 1.0f;
	}

	public static string GetText(string id)
	{
		LocalizedText t = Get(id);

		if (t != null)
		{
			return t.text;
		}
		
		return NoStringPlaceholder;
	}

	/// <summary>
	/// E.g. text "{0} pts" with args ["5"] gives "5 pts"; "{1}" with one arg throws and returns
	/// InvalidFormatPlaceholder.
	/// </summary>
	public static string GetText(string id, params string[] args)
	{
		LocalizedText t = Get(id);

		if (t != null)
		{
			string s = t.text;

			try
			{
				return string.Format(s, args);
			}
			catch (Exception)
			{
				return InvalidFormatPlaceholder;
			}
		}

		return NoStringPlaceholder;
	}

	/// <summary>
	/// An undefined id retries once with DefaultLangId, e.g. "xx" becomes "en"; if that is
	/// undefined too, nothing loads and the old language stays.
	/// </summary>
	public static void SwitchTo(string langId)
	{
		if (!HasLanguage(langId))
		{
			if (langId != DefaultLangId)
			{
				SwitchTo(DefaultLangId);
			}


			return;
		}

		LoadLang(langId);
		Save();
	}

	public static bool HasLanguage(string langId)
	{
		return settings.HasLanguage(langId);
	}

	public static List<string> GetAllDefinedLanguages()
	{
		return settings.AllDefinedLanguages;
	}

	enum LanguageLoadResult
	{
		None,
		StayedSame,
		LoadedNew,
		Error
	}


	private static bool LoadLanguageResource(string assetName)
	{
		// A missing asset sets langResource to null but leaves the previous entries in the lookup.
		langResource = Resources.Load<LanguageResource>(TranslationsPath + "/" + assetName);

		if (langResource)
		{
			localizedStrings.Clear();

			foreach (LocalizedText t in langResource.localizedStrings)
			{
				localizedStrings[t.id] = t;
			}

			return true;
		}

		return false;
	}

	private static void UnloadLanguageResource()
	{
		if (langResource)
		{
			Resources.UnloadAsset(langResource);
		}
	}

	private static bool LoadFont(LanguageResource res)
	{
		if (!res)
		{
			return false;
		}

		return LoadFont(res.fontName);
	}

	private static bool LoadFont(string name)
	{
		Font f = null;

		// An empty fonts array leaves CurrentFont as it was and returns false; otherwise fonts
		// match by asset name, and no match falls back to the first listed font.
		if (settings.fonts.Length == 0)
		{
		}
		else
		{
			f = Array.Find(settings.fonts, (Font font) => { return font.name == name; });

			if (!f)
			{
				f = settings.fonts[0];
			}
		}

		if (f != null)
		{
			CurrentFont = f;

			return true;
		}

		return false;
	}

	/// <summary>
	/// Receives a resource id from GetResourceForLanguage; e.g. "main" is looked for as the asset
	/// "langres-main".
	/// </summary>
	private static LanguageLoadResult EnsureCurrentLanguageResource(string langId)
	{
		string resName = LangResourceNamePrefix + langId;

		//Has the resource been already loaded?
		if (langResource == null)
		{
			//Nope, load now
			LoadLanguageResource(resName);
			// Returns LoadedNew even when the asset was missing, so labels still refresh.
			LoadFont(langResource);

			return LanguageLoadResult.LoadedNew;
		}
		else
		{
			//Wait... is the resource already loaded?
			if (langResource.name != resName)
			{
				//Nope, load resource
				UnloadLanguageResource();
				// Comparing asset names means two language ids sharing one resourceId keep the
				// loaded asset and skip the label refresh.
				LoadLanguageResource(resName);
				LoadFont(langResource);

				return LanguageLoadResult.LoadedNew;
			}

			return LanguageLoadResult.StayedSame;
		}


	}

	private static void Load()
	{
		// An unset key reads as 0, so a first run follows the device language.
		forceEnglish = PlayerPrefs.GetInt (ForcedPrefsKey) == 1;
	}

	private static void Save()
	{
		PlayerPrefs.SetInt (ForcedPrefsKey, forceEnglish ? 1 : 0);
		PlayerPrefs.Save();
	}

	private static string GetResourceForLanguage(string langId)
	{
		// Unknown ids, or entries with a null resourceId, fall back to "main".
		string n = settings.GetLanguageResourceName(langId);

		if (n != null)
		{
			return n;
		}

		//If the name is still null by now, return default fallback resource name
		return DefaultLangResourceName;
	}

	private static void RefreshLang()
	{
		SwitchTo (forceEnglish ? DefaultLangId : LocalizationUtils.GetSystemLanguageId (DefaultLangId));
	}

	private static void LoadLang(string langId)
	{
		currentLangId = langId;

		LanguageLoadResult r = EnsureCurrentLanguageResource(GetResourceForLanguage(langId));

		if (r != LanguageLoadResult.StayedSame)
		{
			RefreshLabels();
		}
	}

	private static void RefreshLabels()
	{
		// FindObjectsOfType skips inactive objects; those labels catch up through their own
		// OnEnable.
		LocalizedLabel[] labels3d = UnityEngine.Object.FindObjectsOfType<LocalizedLabel>();

		foreach (LocalizedLabel l in labels3d)
		{
			l.Refresh();
		}

		LocalizedLabelCanvas[] labelsCanvas = UnityEngine.Object.FindObjectsOfType<LocalizedLabelCanvas>();

		foreach (LocalizedLabelCanvas l in labelsCanvas)
		{
			l.Refresh();
		}
	}

	private static string GetTag()
	{
		return "[LocalizationManager] ";
	}
}
