// Stand-in for the Google Analytics for Unity plug-in (GoogleAnalyticsV3): events are written to
// the log instead of being sent.
using UnityEngine;

public class GoogleAnalyticsV3
{
    static readonly GoogleAnalyticsV3 instance = new GoogleAnalyticsV3();

    public static GoogleAnalyticsV3 getInstance()
    {
        return instance;
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Debug.Log("Analytics event: " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
    }
}
