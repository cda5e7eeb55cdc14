/*
 * Persisted list of pack notification records; GetEmptyID returns the lowest unused ID from 6, so
 * {6, 7, 9} gives 8.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class NotificationsPrefs
{
	public List<NotifPrefs> notifications = new List<NotifPrefs>();

	public int GetEmptyID()
	{
		int id = 6;
		while (notifications.Count((NotifPrefs x) => x.id == id) > 0)
		{
			id++;
		}
		return id;
	}
}
