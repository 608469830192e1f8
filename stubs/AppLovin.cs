// Stand-in for the AppLovin ad network's Unity plug-in (an ad service, not rebuilt). It shows no
// ads: a rewarded video is always ready and, when shown, reports that it was watched to the end;
// an interstitial reports that it closed. Reports go, as the plug-in's do, by a message to the
// listener object, when that object is active.
using UnityEngine;

public static class AppLovin
{
    static string _listener;

    public static void InitializeSdk()
    {
        Debug.Log("[AppLovin] initialized");
    }

    public static void SetUnityAdListener(string gameObjectName)
    {
        _listener = gameObjectName;
    }

    public static void PreloadInterstitial()
    {
        Debug.Log("[AppLovin] interstitial loaded");
    }

    public static void ShowInterstitial()
    {
        Send("DISPLAYEDINTER");
        Send("HIDDENINTER");
    }

    public static void LoadRewardedInterstitial()
    {
        Debug.Log("[AppLovin] rewarded video loaded");
    }

    public static bool IsIncentInterstitialReady()
    {
        return true;
    }

    public static void ShowRewardedInterstitial()
    {
        Send("REWARDAPPROVEDINFO");
        Send("HIDDENREWARDED");
    }

    static void Send(string ev)
    {
        Debug.Log("[AppLovin] " + ev);
        GameObject listener = _listener == null ? null : GameObject.Find(_listener);
        if (listener != null) listener.SendMessage("onAppLovinEventReceived", ev);
    }
}
