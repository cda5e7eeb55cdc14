/// <summary>
/// One prize a case can hold (a prize_lootbox_system row): its group, what it gives (type_id as ShopAmountType, type_amount) and
/// its weight within the group. Built by InGameTSVManager.GetCasePrize, drawn by CaseWindows.
/// </summary>
public class CasePrize
{
	public int prize_id;
	public int prize_grap_id;
	public int type_id;
	public int type_amount;
	public float drop_chance;
}
