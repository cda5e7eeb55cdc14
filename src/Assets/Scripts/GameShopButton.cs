/*
 * Touch-enabled shop button with price and purchase text fields. It stores its starting local
 * scale in Awake; its touch and enable handlers contain no code.
 */
using UnityEngine;

public class GameShopButton : Multitouchable
{
    public TextMesh priceText;
    public TextMesh purchaseText;
    private Vector3 originalScale;
    
    private void Awake()
    {
        originalScale = this.gameObject.transform.localScale;
    }
    
    private void OnEnable()
    {
                
    }

    public override void OnTouchDown(Vector3 touchPosition, bool moved = false)
    {
        
    }

    public override void OnTouchUp(bool moved = false)
    {
        
    }
}
