/// <summary>
/// One row of the VIP table (vip_system): what a VIP level gives. Built by InGameTSVManager.
/// </summary>
public class VipModeLevel
{
	public int id_vip;
	public int vip_cap;
	public bool free_box;
	public int bonus_purchase;
	public int bonus_races;
	public bool no_ads;
	public bool vip_mode_unlock;

	// Multiplier for race earnings: bonus_races is a percent (shown as "+N%" in the VIP shop).
	public float GetBonusRace()
	{
		return 1f + bonus_races / 100f;
	}
}
