/*
 * TextMesh label whose Refresh applies the manager's font via FontLabel, then writes the text for
 * localizationId, formatted with localizationParams if any, or a marker on an unknown id or bad
 * format. The overloads set id and arguments first; LocalizationManager refreshes active labels
 * after a language change.
 */
using UnityEngine;
using System;

public class LocalizedLabel : FontLabel
{
	public string localizationId;
	public string[] localizationParams;

	private string setText;

	public string text
	{
		get { return display.text; }
		set { display.text = value; }
	}

	public override void Refresh()
	{
		base.Refresh();
		RefreshText();
	}

	public void Refresh(string id)
	{
		localizationId = id;
		Refresh();
	}

	public void Refresh(string id, params string[] locParams)
	{
		localizationId = id;
		localizationParams = locParams;
		Refresh();
	}

	private void RefreshText()
	{
		LocalizedText t = LocalizationManager.Get(localizationId);

		if (t != null)
		{
			if (localizationParams.Length == 0)
			{
				setText = t.text;
				display.text = setText;
			}
			else
			{
				try
				{
					display.text = string.Format(t.text, localizationParams);
				}
				catch (Exception)
				{
					display.text = "#FOARGH";
				}
			}
		}
		else
		{
			display.text = "#ARGH";
		}
	}		

	private void EditorRefresh()
	{
	}

	private string GetTag()
	{
		return "[LocalizedLabel] ";
	}
}
