using System;

public class NotifPrefs
{
	public int id;

	public string iap_id;

	public DateTime date;

	public void NewIAP(int id, string iap_id, DateTime date)
	{
		this.id = id;
		this.iap_id = iap_id;
		this.date = date;
	}
}
