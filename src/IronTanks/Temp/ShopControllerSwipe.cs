/*
 * Lets the player drag the shop's card container sideways. Pointer movement is scaled by
 * powerSwape and x is clamped between minX and maxX, which ShopControllerNew adjusts per tab.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ShopControllerSwipe : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler, IEventSystemHandler
{
	public void OnDrag(PointerEventData pointerData)
	{
		// Each drag event clamps the new x, so with minX -6 and maxX 0 the row moves at most 6
		// units left.
		float x = Mathf.Clamp(this.container.transform.localPosition.x + pointerData.delta.x * this.powerSwape, this.minX, this.maxX);
		this.container.transform.localPosition = new Vector3(x, this.container.transform.localPosition.y, this.container.transform.localPosition.z);
	}

	private void Update()
	{
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		this.move = true;
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		this.power = eventData.delta.x * this.powerSwape;
		this.move = false;
	}

	public GameObject container;

	public float minX;

	public float maxX;

	[HideInInspector]
	public bool move;

	private float power;

	private float stopPower;

	public float powerSwape = 1.4f;
}
