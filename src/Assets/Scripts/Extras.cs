/*
 * Shows the selected car's extras. The life count is written as "3x". Each bonus marker is on only
 * when its multiplier in GarageController.CurrentCarInfo is above 1f.
 */
using UnityEngine;

public class Extras : MonoBehaviour
{
    [SerializeField] private TextMesh _LifeAmount;
    [SerializeField] private ToggleColor _Life;
    [SerializeField] private ToggleSprite _NearMiss;
    [SerializeField] private ToggleSprite _Speeding;
    [SerializeField] private ToggleSprite _WrongWay;

    public void UpdateFields()
    {
        _LifeAmount.text = $"{GarageController.CurrentCarInfo.totalLives}x";
        // The life marker is on only when at least one life remains.
        _Life.SetActive(GarageController.CurrentCarInfo.totalLives > 0);
        _NearMiss.SetActive(GarageController.CurrentCarInfo.nearMissBonus > 1f);
        _Speeding.SetActive(GarageController.CurrentCarInfo.speedingBonus > 1f);
        _WrongWay.SetActive(GarageController.CurrentCarInfo.wrongWayBonus > 1f);
    }
}
