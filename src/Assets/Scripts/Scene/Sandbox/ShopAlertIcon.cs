/*
 * Bobs an alert icon up and down and shows it only when the shop has something to claim. That is
 * either a free case whose wait has passed while the VIP level allows free boxes, or a new special
 * pack. Refresh runs on enable, after each shop purchase, and from Update once the stored time
 * passes while the icon is hidden.
 */
using System;
using UnityEngine;

public class ShopAlertIcon : MonoBehaviour
{
    public GameObject icon;

    public DateTime? avalibleDate;

    public bool caseBox;

    public bool special;

    private float minY;

    private float maxY;

    private void Awake()
    {
        // The bob range is 2.2 units either side of the starting height.
        minY = icon.transform.position.y - 2.2f;
        maxY = icon.transform.position.y + 2.2f;
    }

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
        if (avalibleDate != null && avalibleDate < System.DateTime.Now && !icon.activeSelf)
        {
            Refresh();
        }

        float waveY = Mathf.Sin(Time.time * 5);
        // |sin(5t)| goes 0→1→0 every π/5 ≈ 0.63 s, moving the icon from minY up to maxY and back.
        float newY = Mathf.Lerp(minY, maxY, Mathf.Abs(waveY));
        icon.transform.position = new Vector3(icon.transform.position.x, newY, icon.transform.position.z);

    }

    public void Refresh()
    {
        // Hidden first, so the checks below decide alone whether the icon shows.
        icon.SetActive(false);

        if (caseBox)
        {
            var param = InGameTSVManager.instance.GetFreeCase();
            avalibleDate = param.SinceWhenAvailable();
            icon.SetActive(
                avalibleDate != null
                && avalibleDate < System.DateTime.Now
                && InGameTSVManager.instance.GetVipModeLevelCap().free_box
                );
        }
        // Checked only when the case check left the icon hidden.
        if (special && !icon.transform.gameObject.activeSelf)
        {
            icon.SetActive(ShopControllerNew.IsNewSpecialPack());
        }
    }
}
