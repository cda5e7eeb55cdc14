/*
 * UI button that reports its assigned index to the owning avatar popup when chosen; without a
 * popup it does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class AvatarButton : MonoBehaviour
{
	public Image avatar;

	public int id;

	public GameObject selection;

	public AvatarPopup popup;

	public void Choose()
	{
		if (popup != null)
		{
			popup.Choosen(id);
		}
	}
}
