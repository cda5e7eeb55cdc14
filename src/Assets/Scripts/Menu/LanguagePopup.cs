/*
 * Fills a language picker with US English first, the system language second (UK English on English
 * systems), and the rest in langList order. SetBtn gives each button its flag, code and label from
 * one index, and buttons report selections back through SelectLanguage. ChooseLang saves the
 * chosen code and switches the localisation. Closing the popup after a selection opens the daily
 * screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MIVEFEN.Ads;

public class LanguagePopup : MonoBehaviour {

	public LanguageBtn[] buttons;
	public Sprite[] flags;
	private List<int> langList = new List<int>()
	{
		1, 2, 13, 9, 8, 14, 6, 4, 5, 11, 12, 10, 7, 3, 0, 15, 16, 17
		// 0. Vietnamese
		// 1. English
		// 2. English (UK)
		// 3. Turkish
		// 4. Portuguese
		// 5. Russian
		// 6. Spanish
		// 7. Thai
		// 8. Polish
		// 9. Italian
		// 10. Indonesian,
		// 11. Hungarian,
		// 12. Dutch,
		// 13. German
		// 14. French
		// 15. Brazilian
		// 16. Japanese
		// 17. Korean
	};

	public int selectedLangBtn = -1;
	private string selectedLang = string.Empty;

	private int langCount;

	private static Dictionary<string, int> acf;

	private void OnEnable()
	{
		// The list is rebuilt because the loops below consume it; its order is the display order
		// from the third button on.
		langList = new List<int>()
		{
			1, 2, 13, 9, 8, 14, 6, 4, 5, 11, 12, 10, 7, 3, 0, 15, 16, 17
		};

		// Button numbers follow array order so that SelectLanguage can index back into buttons.
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].btnNum = i;
		}

		if (LanguageController.systemLangShort == "en" || LanguageController.systemLangShort == "en2")
		{
			SetBtn(0, 1);
			langList.Remove(1);

			SetBtn(1, 2);
			langList.Remove(2);

			// With 18 entries, two removals leave 16, so langCount is 18 and the loop fills
			// buttons 2 to 17 and empties the list. Buttons and flags therefore need at least 18
			// entries.
			langCount = langList.Count + 2;
			for (int i = 2; i < langCount; i++)
			{
				SetBtn(i, langList[0]);
				langList.RemoveAt(0);
			}
		}
		else
		{
			SetBtn(0, 1);
			langList.Remove(1);

			// An unrecognised system code maps to 0, so button 1 then shows index 0's language.
			SetBtn(1, ShortLangToInt(LanguageController.systemLangShort));
			langList.Remove(ShortLangToInt(LanguageController.systemLangShort));

			langCount = langList.Count + 2;
			for (int i = 2; i < langCount; i++)
			{
				SetBtn(i, langList[0]);
				langList.RemoveAt(0);
			}
		}

		
	}

	private void OnDisable()
	{
		// Only a popup that saw a selection opens the daily screen on close, and only while a menu
		// exists.
		if (selectedLangBtn != -1 && MenuController.instance != null)
		{
			MenuController.instance.ShowDaily();
		}
	}

	public void SetBtn(int btnNum, int langNum)
	{
		// flags is indexed by the same number as the switch, so its order must match.
		buttons[btnNum].image.sprite = flags[langNum];

		switch (langNum)
		{
			case 0:
				buttons[btnNum].lang = "vn";
				buttons[btnNum].langText.text = "VIETNAMESE";
				break;

			case 1:
				buttons[btnNum].lang = "en";
				buttons[btnNum].langText.text = "US ENGLISH";
				break;

			case 2:
				buttons[btnNum].lang = "en2";
				buttons[btnNum].langText.text = "UK ENGLISH";
				break;

			case 3:
				buttons[btnNum].lang = "tr";
				buttons[btnNum].langText.text = "TURKISH";
				break;

			case 4:
				buttons[btnNum].lang = "pt";
				buttons[btnNum].langText.text = "PORTUGUESE";
				break;

			case 5:
				buttons[btnNum].lang = "ru";
				buttons[btnNum].langText.text = "RUSSIAN";
				break;

			case 6:
				buttons[btnNum].lang = "es";
				buttons[btnNum].langText.text = "SPANISH";
				break;

			case 7:
				buttons[btnNum].lang = "th";
				buttons[btnNum].langText.text = "THAI";
				break;

			case 8:
				buttons[btnNum].lang = "pl";
				buttons[btnNum].langText.text = "POLISH";
				break;

			case 9:
				buttons[btnNum].lang = "it";
				buttons[btnNum].langText.text = "ITALIAN";
				break;

			case 10:
				buttons[btnNum].lang = "id";
				buttons[btnNum].langText.text = "INDONESIAN";
				break;

			case 11:
				buttons[btnNum].lang = "hu";
				buttons[btnNum].langText.text = "HUNGARIAN";
				break;

			case 12:
				buttons[btnNum].lang = "nl";
				buttons[btnNum].langText.text = "DUTCH";
				break;
			case 13:
				buttons[btnNum].lang = "de";
				buttons[btnNum].langText.text = "GERMAN";
				break;

			case 14:
				buttons[btnNum].lang = "fr";
				buttons[btnNum].langText.text = "FRENCH";
				break;

			case 15:
				buttons[btnNum].lang = "brazil";
				buttons[btnNum].langText.text = "BRAZILIAN";
				break;

			case 16:
				buttons[btnNum].lang = "jap";
				buttons[btnNum].langText.text = "JAPANESE";
				break;

			case 17:
				buttons[btnNum].lang = "kor";
				buttons[btnNum].langText.text = "KOREAN";
				break;
		}

		buttons[btnNum].Init();
	}

	public static int ShortLangToInt(string shortLang)
	{
		// Inverse of SetBtn's mapping; codes not listed, null included, return 0.
		int lang = 0;
		switch (shortLang)
		{
			case "vn":
				lang = 0;
				break;
			case "en":
				lang = 1;
				break;
			case "en2":
				lang = 2;
				break;
			case "tr":
				lang = 3;
				break;
			case "pt":
				lang = 4;
				break;
			case "ru":
				lang = 5;
				break;
			case "es":
				lang = 6;
				break;
			case "th":
				lang = 7;
				break;
			case "pl":
				lang = 8;
				break;
			case "it":
				lang = 9;
				break;
			case "id":
				lang = 10;
				break;
			case "hu":
				lang = 11;
				break;
			case "nl":
				lang = 12;
				break;
			case "de":
				lang = 13;
				break;
			case "fr":
				lang = 14;
				break;
			case "brazil":
				lang = 15;
				break;
			case "jap":
				lang = 16;
				break;
			case "kor":
				lang = 17;
				break;
		}

		return lang;
	}

	public void SelectLanguage(int btnNum)
	{
		// Unselects the previous button so only the latest pick keeps its highlight; the field
		// stays -1 until the first pick.
		if (selectedLangBtn != -1)
		{
			buttons[selectedLangBtn].Unselect();
		}
		selectedLangBtn = btnNum;
		selectedLang = buttons[btnNum].lang;
	}

	public void ChooseLang()
	{
		// Nothing happens until a language has been picked; the popup then hides itself, which
		// runs OnDisable.
		if (selectedLang != string.Empty)
		{
			PlayerPrefs.SetString("lang", selectedLang);
			PlayerPrefs.Save();
			LocalizationManager.SwitchTo(LanguageController.LangVal(selectedLang));
			this.gameObject.SetActive(false);
		}
	}
}
