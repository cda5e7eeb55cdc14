/*
 * Colour swatch in the garage for the selected car. UpdateButton loads its price and paint colour
 * and marks it available when the colour is owned or free; a tap then selects an available colour
 * or asks the garage to buy a locked one.
 */
using UnityEngine;

public class ColorButton : LockButton
{
    public GarageController garage;
    public SpriteRenderer color;

    public int id;

    public void UpdateButton()
    {
        // Leaves the button as it is when the price table is not loaded yet.
        if (InGameTSVManager.instance == null)
            return;

        price = InGameTSVManager.instance.GetColorPrice(GarageController.selectedCarIndex, this.id);

        this.priceText.text = this.price.ToString();
        this.color.color = CarsData.instance.cars[GarageController.selectedCarIndex].paintColors[id];
        // A price of 0 makes the colour available even when it is not marked as owned.
        SetAvailable(CarsData.carsInfo[GarageController.selectedCarIndex].colors[id] || price == 0);
    }

    public override void OnTouchUp()
    {
        if (this.available)
        {
            garage.SelectColor(this);
        }
        else
        {
            garage.BuyColor(this);
        }
    }
}
