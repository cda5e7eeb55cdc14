/*
 * Asset holding one language's strings and the name of its font.
 */
using UnityEngine;
using System.Collections.Generic;

public class LanguageResource : ScriptableObject 
{
	public string fontName;
	public List<LocalizedText> localizedStrings = new List<LocalizedText>();
}
