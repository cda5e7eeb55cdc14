/*
 * The bool overload shows or hides the shop object and hides the percent label; the float overload
 * hides the shop object and shows, for example, "+5%" for 5.
 */
using UnityEngine;

public class VipShopItemView : MonoBehaviour {

    public GameObject shop;
    public TextMesh percent;

    public void Init(bool result) {
        shop.SetActive (result);
        percent.gameObject.SetActive (false);
    }

    public void Init(float result) {
        shop.SetActive (false);
        percent.gameObject.SetActive (true);
        percent.text = "+" + result + "%";
    }
}
