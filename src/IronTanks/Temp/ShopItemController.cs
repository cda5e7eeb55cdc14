/*
 * Displays one shop card. Init fills the card's reward slots, labels and prices from a shop item,
 * and Update keeps the old price and the countdown in step with the current time every frame. When
 * a timed discounted pack stops being available, Update asks the owning ShopControllerNew to
 * rebuild its tab, which replaces this card.
 */
using System;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class ShopItemController : MonoBehaviour
{
    /// <summary>
    /// Rewards take slots in the fixed order car, soft, hard, case, VIP, and each reward present
    /// uses the next slot. The slots array therefore needs at least as many entries as the item has
    /// rewards, up to five.
    /// </summary>
    public void Init(ShopItemParameters item)
    {
        this.parameters = item;
        if (title != null)
        {
            title.localizationId = item.title_translation;
            title.Refresh();
        }
        int slot = 0;
        if (item.car_model_id != 0)
        {
            slots[slot].InitCar(item.car_model_id - 1);
            slot++;
        }
        if (item.GetSoft() > 0)
        {
            slots[slot].InitSoft(item.GetSoft(), item.sprite_soft);
            slot++;
        }
        if (item.GetHard() > 0)
        {
            slots[slot].InitHard(item.GetHard(), item.sprite_hard);
            slot++;
        }
        if (item.case_id > 0)
        {
            slots[slot].InitCase(item.case_id);
            slot++;
        }
        if (item.vip_points_amount > 0)
        {
            slots[slot].InitVip(item.vip_points_amount);
            slot++;
        }
        // Label 1 shows the most marker and label 2 the best marker; any other value hides both.
        if (most)
        {
            most.SetActive(this.parameters.label == 1);
        }
        if (best)
        {
            best.SetActive(this.parameters.label == 2);
        }
        // The old price appears only for discounted packs with a duration, and never for case
        // packs.
        if (this.parameters.old_price != 0f && this.parameters.pack_duration != 0 && this.parameters.shop_bookmark != ShopItemTabs.casePack)
        {
            oldPirce.gameObject.transform.parent.gameObject.SetActive(true);
            oldPirce.localizationParams = new string[]
            {
                this.parameters.old_price.ToString() + " USD"
            };
            oldPirce.Refresh();
        }
        if (this.timer != null)
        {
            timer.gameObject.SetActive(this.parameters.timerAvailable);
        }
        ShopControllerNew.InitItem();
        item.displayed = true;
        // Invoked by name after one frame's duration, so the horizontal containers lay out after
        // this frame's setup.
        Invoke("Refresh", Time.deltaTime);
    }

    
    public void Refresh()
    {
        foreach (HorizontalContainer horizontalContainer in horizontalContainers)
        {
            horizontalContainer.Refresh();
        }
    }

    private void Update()
    {
        if (this.parameters.old_price != 0f && this.parameters.pack_duration != 0 && this.parameters.shop_bookmark != ShopItemTabs.casePack)
        {
            // Rebuilding the tab destroys this card, so an expired pack disappears from the shop.
            if (this.controller != null && !this.parameters.IsAvailable(this.controller.timeInit))
            {
                this.controller.Refresh(null);
            }
            if (this.parameters.timerAvailable && this.timer != null)
            {
                // Remaining time until the DateTime returned by InitPack.
                TimeSpan timeSpan = this.parameters.InitPack() - DateTime.Now;
                this.timer.gameObject.SetActive(true);
                this.timer.localizationParams = this.TimeSpanToStringArray(timeSpan);
                this.timer.Refresh();
            }
        }
        else if (this.parameters.shop_bookmark == ShopItemTabs.casePack)
        {
            if (this.oldPirce != null)
            {
                this.oldPirce.gameObject.transform.parent.gameObject.SetActive(this.parameters.old_price != 0f);
            }
            // For case packs the timer is hidden when CaseTimer is true. Otherwise it counts down
            // to SinceWhenAvailable and hides once that time has passed.
            if (this.parameters.CaseTimer())
            {
                if (this.timer != null)
                {
                    this.timer.gameObject.SetActive(false);
                }
            }
            else
            {
                try
                {
                    if (this.parameters.timerAvailable)
                    {
                        TimeSpan timeSpan = this.parameters.SinceWhenAvailable() - DateTime.Now;
                        this.timer.gameObject.SetActive(timeSpan.TotalSeconds > 0.0);
                        this.timer.localizationParams = this.TimeSpanToStringArray(timeSpan);
                        this.timer.Refresh();
                    }
                }
                catch
                {
                }
            }
        }
        else
        {
            if (this.oldPirce != null)
            {
                this.oldPirce.gameObject.transform.parent.gameObject.SetActive(false);
            }
            if (this.timer != null)
            {
                this.timer.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Hours use TotalHours, so spans over a day keep counting: 1 day 2 h 5 min 7 s gives "26",
    /// "05", "07". Values under 10 get a leading zero.
    /// </summary>
    private string[] TimeSpanToStringArray(TimeSpan time)
    {
        string hours = (time.TotalHours < 10.0) ? ("0" + ((int)time.TotalHours).ToString()) : ((int)time.TotalHours).ToString();
        string minutes = (time.Minutes < 10) ? ("0" + time.Minutes.ToString()) : time.Minutes.ToString();
        string seconds = (time.Seconds < 10) ? ("0" + time.Seconds.ToString()) : time.Seconds.ToString();
        return new string[]
        {
            hours,
            minutes,
            seconds
        };
    }

    /// <summary>
    /// Draws sizeBox in the editor; ShopControllerNew uses the same size to step and count cards.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(base.transform.position, this.sizeBox);
    }

    /// <summary>
    /// Owning shop controller; when it is null, expired packs do not trigger a refresh.
    /// </summary>
    public ShopControllerNew controller;
	public LocalizedLabel title;

    public LocalizedLabel oldPirce;

	public LocalizedLabel timer;

	public ShopItemSlot[] slots;

	[HideInInspector]
    public ShopItemParameters parameters;

	public Vector2 sizeBox;

	public GameObject best;

	public GameObject most;

    public HorizontalContainer[] horizontalContainers;
}
