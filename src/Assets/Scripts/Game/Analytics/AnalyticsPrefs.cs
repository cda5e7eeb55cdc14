/*
 * Keeps the one-time analytics event names already sent and saves them as JSON in PlayerPrefs, so
 * each name passes EventAllowed once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;

[System.Serializable]
public class AnalyticsPrefs
{
    public List<string> sendOneTimeEvents = new List<string>();

    public AnalyticsPrefs()
    {
    }

    public bool EventAllowed(string eventName, bool autoSave = true)
    {
        // Example: the first call with autoSave records and saves the name and returns true, and
        // later calls return false.
        if (sendOneTimeEvents.Count(x => x == eventName) == 0)
        {
            if (autoSave)
            {
                sendOneTimeEvents.Add(eventName);
                SavePrefs();
            }
            return true;
        }
        else
        {
            return false;
        }
    }

    private void SavePrefs()
    {
        PlayerPrefs.SetString(AnalyticsManager.settingsPrefix, JsonUtility.ToJson(this));
    }
}
