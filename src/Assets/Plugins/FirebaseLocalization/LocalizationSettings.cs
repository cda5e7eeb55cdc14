/*
 * Asset listing fonts and language entries, each mapping a language id to a resource id; answers
 * lookups by id and exposes a cached list of ids.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocalizationSettings : ScriptableObject
{
	[System.Serializable]
	public class Language
	{
		public string id;
		public string resourceId;		
	}

	public Font[] fonts;
	public List<Language> languages = new List<Language>();

	private List<string> allDefinedLanguages = new List<string>();

	public List<string> AllDefinedLanguages
	{
		get
		{
			// Rebuilds only when the counts differ; an edit that keeps the count leaves the cached
			// ids as they were.
			if (allDefinedLanguages.Count != languages.Count)
			{
				RefreshAllDefinedLanguages();
			}

			return allDefinedLanguages;
		}
	}

	public bool HasLanguage(string langId)
	{
		return languages.FindIndex(l => l.id == langId) >= 0;
	}

	public Language GetLanguage(string langId)
	{
		return languages.Find(l => l.id == langId);
	}

	public string GetLanguageResourceName(string langId)
	{
		Language l = GetLanguage(langId);

		if (l != null)
		{
			return l.resourceId;
		}
		else
		{
			return null;
		}
	}

	private void RefreshAllDefinedLanguages()
	{
		allDefinedLanguages.Clear();

		foreach (Language l in languages)
		{
			allDefinedLanguages.Add(l.id);
		}
	}
}
