using System.Collections;
using UnityEngine;
using OnePF;

/// <summary>
/// The game's services: ads through the ad network, the purchase listener, sharing and rating.
/// </summary>
public class FenvoRoManage
{
    /// <summary>
    /// Whether ads are shown at all.
    /// </summary>
    public static bool isAds = true;
    /// <summary>
    /// The ad id read by the splash from the ads manager.
    /// </summary>
    public static int myAds;

    private static bool isStarted;

    public static void StartService()
    {
        // Both the splash and the menu call this; the listeners are registered once.
        if (isStarted) return;
        isStarted = true;
        AppLovin.InitializeSdk();
        AppLovin.LoadRewardedInterstitial();
        OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceeded;
        OpenIABEventManager.purchaseFailedEvent += OnPurchaseFailed;
    }

    private static void OnPurchaseSucceeded(Purchase purchase)
    {
        // Product ids are "<pack>_gems": "3_gems" is pack 3, granted by the shop's LateUpdate.
        ShopDiamondScript.idPack = int.Parse(purchase.Sku.Split('_')[0]);
    }

    private static void OnPurchaseFailed(int errorCode, string message)
    {
        Debug.Log("Purchase failed " + errorCode + ": " + message);
    }

    /// <summary>
    /// isLoad loads the ads that the other flags name instead of showing them; isInterstitial is
    /// a full-screen ad; isOpenAds is the splash's ad, whose closing ends the splash.
    /// </summary>
    public static void ShowAds(bool isLoad, bool isInterstitial, bool isOpenAds)
    {
        if (!isAds) return;
        if (isLoad)
        {
            if (isInterstitial) AppLovin.PreloadInterstitial();
            return;
        }
        if (isInterstitial || isOpenAds)
        {
            ApplovinController.isOpenAds = isOpenAds;
            AppLovin.ShowInterstitial();
        }
    }

    public static bool isHaveRewardedVideo()
    {
        return AppLovin.IsIncentInterstitialReady();
    }

    public static void ShowRewardedVideo()
    {
        AppLovin.ShowRewardedInterstitial();
    }

    /// <summary>
    /// Takes a screenshot once the frame is drawn and hands it to the share sheet.
    /// </summary>
    public static IEnumerator SharePicture(string title, string subject, string link)
    {
        yield return new WaitForEndOfFrame();
        string path = Application.persistentDataPath + "/share.png";
        Application.CaptureScreenshot(path);
        NativeShare.Share(title, path, link, subject);
    }

    public static void VoteMe(string bundleId)
    {
        Application.OpenURL("market://details?id=" + bundleId);
    }
}
