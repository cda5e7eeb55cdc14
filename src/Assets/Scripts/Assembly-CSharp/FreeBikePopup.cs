/*
 * Popup that shows a free bike's sprite; claiming closes it, leaves stage select, opens the garage
 * and selects that bike, while closing only hides it. Both paths then offer the pending level-up
 * window.
 */
using UnityEngine;

public class FreeBikePopup : MonoBehaviour
{
	public SpriteRenderer bikePlace;

	public bool isShown;

	private int bikeId;

	public void ShowFreeBikePopup(int bikeID)
	{
		bikeId = bikeID;
		bikePlace.sprite = CarsData.instance.cars[bikeID].carSprite;
		base.gameObject.SetActive(true);
		isShown = true;
	}

	public void Claim()
	{
		base.gameObject.SetActive(false);
		isShown = false;
		MenuController.instance.BackStageSelect();
		MenuController.instance.OpenGarage();
		MenuController.instance.paneGarage.GetComponent<GarageController>().SelectCar(bikeId);
		TryShowLevelUpWindow();
	}

	public void Close()
	{
		base.gameObject.SetActive(false);
		isShown = false;
		TryShowLevelUpWindow();
	}

	private void TryShowLevelUpWindow()
	{
		if (PlayerLevelManager.Instance.ShouldShowLevelUpWindow)
		{
			PlayerLevelManager.Instance.TryShowLevelUpWindow();
		}
	}
}
