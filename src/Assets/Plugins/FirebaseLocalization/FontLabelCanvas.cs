/*
 * Canvas counterpart of FontLabel: copies LocalizationManager.CurrentFont onto a UI Text on Awake
 * and OnEnable, falling back to built-in Arial; subclasses extend Refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class FontLabelCanvas : MonoBehaviour 
{
	[SerializeField] protected Text display;

	public void Awake()
	{
		Refresh();
	}

	public void OnEnable()
	{
		Refresh();
	}

	public virtual void Refresh()
	{
		RefreshFont();
	}

	private void RefreshFont()
	{
		// Skips the assignment when the font already matches.
		if (LocalizationManager.CurrentFont != display.font)
		{
			if (LocalizationManager.CurrentFont)
			{
				display.font = LocalizationManager.CurrentFont;
			}
			else
			{
				display.font = Resources.GetBuiltinResource (typeof(Font), "Arial.ttf") as Font;
			}
		}
	}

	void Reset() 
	{
		display = GetComponent<Text>();
	}
}
