/*
 * Serializable record of a scheduled pack notification; its time is kept as ticks so JsonUtility
 * can store it.
 */
using System;

[Serializable]
public class NotifPrefs
{
	public int id;

	public string iap_id;

	public long dateTicks;

	public DateTime date
	{
		get { return new DateTime(dateTicks); }
		set { dateTicks = value.Ticks; }
	}

	public void NewIAP(int id, string iap_id, DateTime date)
	{
		this.id = id;
		this.iap_id = iap_id;
		this.date = date;
	}
}
