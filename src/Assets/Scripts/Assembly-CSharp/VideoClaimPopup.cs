/*
 * Popup that shows the starter-gift car's sprite on Start and only hides itself when claimed.
 */
using UnityEngine;

public class VideoClaimPopup : MonoBehaviour
{
	public SpriteRenderer spriteRenderer;

	private void Start()
	{
		int carId = StarterGiftData.GetCarId(false);
		spriteRenderer.sprite = CarsData.instance.cars[carId].carSprite;
	}

	public void Claim()
	{
		base.gameObject.SetActive(false);
	}
}
