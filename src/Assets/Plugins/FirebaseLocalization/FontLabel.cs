/*
 * Copies LocalizationManager.CurrentFont onto a sibling TextMesh whenever the component wakes or
 * is enabled; subclasses override Refresh to add text updates.
 */
using UnityEngine;

public class FontLabel : MonoBehaviour 
{
	[SerializeField] protected TextMesh display;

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
		if (LocalizationManager.CurrentFont != display.font)
		{
			if (LocalizationManager.CurrentFont)
			{
				display.font = LocalizationManager.CurrentFont;
			}
			else
			{
				// No manager font is set, so fall back to Unity's built-in Arial.
				display.font = Resources.GetBuiltinResource (typeof(Font), "Arial.ttf") as Font;
			}
		}
	}

	void Reset() 
	{
		display = GetComponent<TextMesh>();
	}
}
