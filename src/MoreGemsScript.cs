/*
 * Offers ways to get gems when there are too few to start a game: a rewarded video, the shop, or
 * the treasure screen. A finished video grants 20 gems and then loads scene 1 through BtnClick(3).
 * The reward handler is attached only while the panel is enabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MoreGemsScript : MonoBehaviour
{
    public GameObject _BtnWatch, _BtnShop, _BtnInvite;
    public MainMenuScript _mainMenu;
    public GameObject _treasurePanel;

    private bool isVideo;

    void OnEnable()
    {
        isVideo = FenvoRoManage.isHaveRewardedVideo();
        _BtnWatch.SetActive(isVideo);
        // Without the video button, the shop moves from y -30 to 15 and the invite button from
        // -110 to -90.
        _BtnShop.transform.localPosition = new Vector3(0, isVideo ? -30 : 15);
        _BtnInvite.transform.localPosition = new Vector3(0, isVideo? - 110: -90);
        
        ApplovinController.OnReceived += ApplovinController_OnReceived;
    }

    void ApplovinController_OnReceived()
    {
        UserData.AddDiamond(20);
        BtnClick(3);
    }

    void OnDisable()
    {
        ApplovinController.OnReceived -= ApplovinController_OnReceived;
    }

    
    public void BtnClick(int id)
    {
        SoundController.instance.PlayMusic(1, false);
        if (id == 0)//video
        {
            _BtnWatch.SetActive(false);
            FenvoRoManage.ShowRewardedVideo();
        } else if (id == 1)//show Shop
        {
            MainMenuScript._myScreen = SCREEN.SHOP;
            _mainMenu.ShowShop();
            gameObject.SetActive(false);
        } else if (id == 2)//show Treasure
        {
            MainMenuScript._myScreen = SCREEN.TREASURE;
            _treasurePanel.SetActive(true);
            gameObject.SetActive(false);
        }
        else
        {
            SceneManager.LoadScene(1);
        }
    }    
}
