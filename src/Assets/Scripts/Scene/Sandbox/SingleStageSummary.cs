/*
 * Fills the stage summary when it is shown: the selected car's display name, its power for the
 * current speed stat, and the race time.
 */
using UnityEngine;

public class SingleStageSummary : MonoBehaviour
{
    [SerializeField]
    public TextMesh motorName;

    [SerializeField]
    public TextMesh power;

    [SerializeField]
    public TextMesh time;

    void OnEnable()
    {
        var pow = InGameTSVManager.instance.GetCarPower(GarageController.selectedCarIndex, GarageController.CurrentCarInfo.speed);
        power.text = pow.ToString();
        // Two decimals for a won stage, such as 83.4 → "83.40"; otherwise the placeholder "--.--".
        time.text = GameController.instance.StageWon ? GameController.instance.raceTime.ToString("0.00") : "--.--";
        motorName.text = CarsData.instance.cars[GarageController.selectedCarIndex].displayName;
    }
}
