// Stand-in for the Google Analytics plug-in (an outside service, not rebuilt): logs the screen name.
using UnityEngine;

public class GoogleAnalytics
{
    public static GoogleAnalytics instance = new GoogleAnalytics();

    public void LogScreen(string title)
    {
        Debug.Log("[Analytics] " + title);
    }
}
