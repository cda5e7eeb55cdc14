/*
 * Avatar picker: on Start it numbers each button by array position, gives it the sprite at the
 * same index and a back-reference, then highlights the button whose index equals the stored player
 * avatar ID. Choosing updates that global ID at once and moves the highlight; closing only hides
 * the popup.
 */
using UnityEngine;

public class AvatarPopup : MonoBehaviour
{
	public AvatarButton[] avatarButtons;

	public Sprite[] avatarSprites;

	private void Start()
	{
		Init();
	}

	public void Show()
	{
		base.gameObject.SetActive(true);
	}

	private void Init()
	{
		for (int i = 0; i < avatarButtons.Length; i++)
		{
			avatarButtons[i].id = i;
			avatarButtons[i].avatar.sprite = avatarSprites[i];
			avatarButtons[i].popup = this;
			SelectChoosen();
		}
	}

	public void Choosen(int id)
	{
		Global.PlayerAvatarID = id;
		SelectChoosen();
	}

	public void SaveChoosen()
	{
		base.gameObject.SetActive(false);
	}

	private void SelectChoosen()
	{
		for (int i = 0; i < avatarButtons.Length; i++)
		{
			if (Global.PlayerAvatarID == i)
			{
				avatarButtons[i].selection.SetActive(true);
			}
			else
			{
				avatarButtons[i].selection.SetActive(false);
			}
		}
	}
}
