/*
 * Opens the configured URL when a touch on this control ends.
 */
using UnityEngine;

public class ButtonUrl : Touchable
{
	public string url;

	public override void OnTouchUp()
	{
		Application.OpenURL(url);
	}
}
