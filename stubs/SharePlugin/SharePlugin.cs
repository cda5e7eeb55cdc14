// Stand-in for the native SharePlugin (outside plug-in, not available here): opens the device's share/mail sheet; here a log line.
using UnityEngine;

public static class SharePlugin
{
    public static void Share(string mail, string subject, string body, string imagePath, bool requestMultiple)
    {
        Debug.Log("Share " + subject);
    }
}
