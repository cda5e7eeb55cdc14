/*
 * Holds shop sprites behind a static instance that Awake sets; the object survives scene loads.
 */
using UnityEngine;

public class SpriteManager : MonoBehaviour {
    public Sprite[] softSprite;
    public Sprite[] hardSprite;

    [Header ("Icon")]
    public Sprite softIcon;
    public Sprite hardIcon;
    public Sprite vipIcon;

    public static SpriteManager instance;

    private void Awake () {
        DontDestroyOnLoad (this.gameObject);
        instance = this;
    }

    public Sprite GetCarSprite (int id) {
        return CarsData.instance.cars[id].carSprite;
    }

    /// <summary>
    /// Ids are zero-based array indices, so callers such as ShopItemSlot subtract 1 from their
    /// 1-based ids first.
    /// </summary>
    public Sprite GetSoftSprite (int id) {
        return softSprite[id];
    }

    public Sprite GetHardSprite (int id) {
        return hardSprite[id];
    }
}
