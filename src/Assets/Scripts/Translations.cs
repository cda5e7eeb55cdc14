/*
 * Returns the text for an id from LocalizationManager, turning each two-backslash-plus-n sequence
 * into a newline, or the empty string for unknown ids.
 */
using System;

public class Translations 
{
	public static string Get(string id) 
	{
		LocalizedText l = LocalizationManager.Get(id);

		if (l != null)
		{
			return GetText (l.text);
		}
		else
		{
			return string.Empty;
		}
	}

	public static string GetText(string newText)
	{
		newText = newText.Replace("\\\\n", "\n");
		
		return newText;
	}
}
