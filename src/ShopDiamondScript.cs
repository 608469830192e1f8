/*
 * Starts in-app purchases and credits gems for them. BuyItem only requests the product
 * "<pack>_gems" and credits nothing itself. LateUpdate credits any non-zero pack id found in the
 * static idPack and resets it to 0, so a pack is credited only while this panel is active. A
 * finished rewarded video adds 20 gems.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopDiamondScript : MonoBehaviour
{
    public Text _txtDiamond;
    public GameObject btnWatchVideo;

    /// <summary>
    /// 0 means nothing is pending, and packs 1 to 4 are known. For example, 3 credits 2400 gems on
    /// the next LateUpdate.
    /// </summary>
    public static int idPack = 0;
    public static bool isShowShop;


    void OnEnable()
    {
        GoogleAnalytics.instance.LogScreen("Shows Shop");
        _txtDiamond.text = UserData.GetDiamond().ToString();
        btnWatchVideo.SetActive(FenvoRoManage.isHaveRewardedVideo());
        ApplovinController.OnReceived += ApplovinController_OnReceived;
        // isShowShop stays true exactly while the panel is enabled.
        isShowShop = true;
    }
    void OnDisable()
    {
        ApplovinController.OnReceived -= ApplovinController_OnReceived;
        isShowShop = false;
    }
    void ApplovinController_OnReceived()
    {
        UserData.AddDiamond(20);        
        _txtDiamond.text = UserData.GetDiamond().ToString();
    }

    public void BackButton()
    {
        SoundController.instance.PlayMusic(0, false);        
        gameObject.SetActive(false);
        MainMenuScript._myScreen = SCREEN.MAIN;
    }

    void LateUpdate()
    {
        if (idPack != 0)
        {
            BuyItemSuccessed(idPack);
            idPack = 0;
        }
    }

    public void BuyItem(int idPack)
    {
        SoundController.instance.PlayMusic(1, false);
        // The product id is the pack number plus "_gems", so pack 2 requests "2_gems".
        OnePF.OpenIAB.purchaseProduct(idPack + "_gems", string.Empty);
    }

    public void BuyItemSuccessed(int idPack)
    {
        GoogleAnalytics.instance.LogScreen("Buy Inapp pack " + idPack);
        switch (idPack)
        {
            case 1:
                _txtDiamond.text = UserData.AddDiamond(500).ToString();
                break;
            case 2:
                _txtDiamond.text = UserData.AddDiamond(1100).ToString();
                break;
            case 3:
                _txtDiamond.text = UserData.AddDiamond(2400).ToString();
                break;
            case 4:
                _txtDiamond.text = UserData.AddDiamond(16000).ToString();
                break;
            // An unknown pack is logged and credits nothing, and LateUpdate still clears idPack.
            default:
                Debug.LogError("Không rõ package id: " + idPack);
                break;
        }
    }

    public void WatchVideo(GameObject par)
    {
        SoundController.instance.PlayMusic(1, false);
        btnWatchVideo.SetActive(false);
        FenvoRoManage.ShowRewardedVideo();
    }
    
}
