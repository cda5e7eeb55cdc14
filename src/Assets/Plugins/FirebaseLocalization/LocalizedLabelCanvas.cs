/*
 * UI Text counterpart of LocalizedLabel: Refresh sets the font via FontLabelCanvas, then looks up
 * localizationId and writes its text, formatted with localizationParams when non-empty, or the
 * "#ARGH" or "#FOARGH" marker.
 */
using UnityEngine;
using System;

public class LocalizedLabelCanvas : FontLabelCanvas
{
	public string localizationId;
	public string[] localizationParams;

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

	/// <summary>
	/// Setting both fields before Refresh makes the new id and arguments apply in one update.
	/// </summary>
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
				display.text = t.text;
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
