/*
 * Counts down to the end of the multiplayer reward period for the current stage's tier. While time
 * remains, it writes the remainder as zero-padded hours, minutes and seconds. After expiry it
 * hides the label and raises the static endTime event.
 */
using UnityEngine;
using System;

public class MultiplayerTimer : MonoBehaviour {


    public LocalizedLabelCanvas timerText;
    public static Action endTime;
    public int tier;
	public DateTime end;
	public int resetTime;
	
	/// <summary>
	/// The tier, period start and reset length are re-read each time the object is enabled. The
	/// period end is end plus resetTime hours.
	/// </summary>
	private void OnEnable()
	{
        tier = InGameTSVManager.instance.GetTier(StageController.s_currentStageID);
        end = MultiplayerController.GetTime(tier);
        resetTime = InGameTSVManager.instance.GetRewardsResetTimeMultiplayer(tier);
	}

	void Update () 
	{
		if (end.AddHours(resetTime) > DateTime.Now) {
            timerText.gameObject.SetActive(true);
			var dif = end.AddHours(resetTime) - DateTime.Now;
            // Values under 10 get a leading zero, so 7 hours becomes "07".
            var strHours = dif.Hours > 9 ? dif.Hours.ToString() : "0" + dif.Hours;
            var strMinutes = dif.Minutes > 9 ? dif.Minutes.ToString() : "0" + dif.Minutes;
            var strSeconds = dif.Seconds > 9 ? dif.Seconds.ToString() : "0" + dif.Seconds;
            timerText.localizationParams = new string[]{strHours,strMinutes,strSeconds};
            timerText.Refresh();
		}	else{
            timerText.gameObject.SetActive(false);
            // The event fires and end is re-read only when listeners are subscribed.
            if(endTime != null)
            {
                endTime();
                end = MultiplayerController.GetTime(tier); // the listeners started a new period: count down to its end
            }
		}
	}
}
