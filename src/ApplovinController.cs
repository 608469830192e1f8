using UnityEngine;

/// <summary>
/// Receives the ad network's reports, which come as messages to this object: a rewarded video
/// watched to the end raises OnReceived, and the closing of the splash's ad ends the splash.
/// </summary>
public class ApplovinController : MonoBehaviour
{
    public delegate void OnReceivedReward();
    public static event OnReceivedReward OnReceived;

    /// <summary>
    /// Set while the ad shown is the splash's, so that only its closing sets
    /// FirstAdsScript.isCompleteView.
    /// </summary>
    public static bool isOpenAds;

    void Awake()
    {
        // Rewarded videos are also watched in the game scene, so the listener outlives the menu.
        DontDestroyOnLoad(gameObject);
        AppLovin.SetUnityAdListener(gameObject.name);
    }

    void onAppLovinEventReceived(string ev)
    {
        if (ev.Contains("REWARDAPPROVEDINFO"))
        {
            if (OnReceived != null) OnReceived();
        }
        else if (ev.Contains("HIDDENINTER") && isOpenAds)
        {
            isOpenAds = false;
            FirstAdsScript.isCompleteView = true;
        }
    }
}
