/*
 * Shows a bobbing icon when a free case can be claimed. It re-checks on enable and after every
 * shop purchase. It also re-checks once the stored unlock time has passed while the icon is
 * hidden.
 */
using System;
using UnityEngine;

public class FreeCaseIcon : MonoBehaviour
{
    public GameObject icon;
    public DateTime? avalibleDate = null;
    
    private void OnEnable()
    {
        ShopControllerNew.buyItem += Refresh;
        Refresh();
    }

    private void OnDisable()
    {
        ShopControllerNew.buyItem -= Refresh;
    }

    private void Update()
    {
        // A null date compares as false, so no refresh is attempted when no date is known.
        if (avalibleDate != null && avalibleDate < System.DateTime.Now && icon.activeSelf == false)
        {
            Refresh();
        }
    
        float angle = Mathf.Sin(Time.time * 10);
        float jumpHeight = 0.45f;
    
        // Adds up to 0.45 units each frame to the current y, following Sin at 10 radians per
        // second.
        icon.transform.position = new Vector3(icon.transform.position.x, icon.transform.position.y + angle * jumpHeight, icon.transform.position.z);
    }

    public void Refresh()
    {
        var freeCase = InGameTSVManager.instance.GetFreeCase();
        avalibleDate = freeCase.SinceWhenAvailable();

        // Needs a known date that is already past and the VIP level cap's free_box flag.
        icon.SetActive(avalibleDate != null && avalibleDate < System.DateTime.Now && InGameTSVManager.instance.GetVipModeLevelCap().free_box);
    }
}
