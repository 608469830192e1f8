/*
 * Save-me popup offered when no piece fits. The player can revive by paying diamonds, whose price
 * doubles after each use, or once by watching a rewarded video. Price and video availability live
 * in static fields mirrored to PlayerPrefs as strings; ResetSaveMe resets them and
 * ResetSaveMeSaved restores them. While enabled it listens for the rewarded-video reward, diamond
 * changes and loading completion, and it detaches all three on disable.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpMeScript : MonoBehaviour
{
    public Text _myDiamondNeed;
    public Text _myDiamondHave;
    public GameObject _btnWatch;
    private static int _numberDiamondNeed;

    private static bool isCanViewVideo;
    private void OnEnable()
    {
        // Copies a new best score into BEST_SCORE, the value the leaderboard submits.
        if (GameController._bestScore > PlayerPrefs.GetInt("BEST_SCORE", 0))
        {
            PlayerPrefs.SetInt("BEST_SCORE", GameController._bestScore);
        }
        ApplovinController.OnReceived += ApplovinController_OnReceived;
        UserData.ChangeDiamondEvent += UserData_ChangeDiamondEvent;
        Loading.OnCompleted += Loading_OnCompleted;
        _myDiamondNeed.text = _numberDiamondNeed.ToString();
        _myDiamondHave.text = UserData.GetDiamond().ToString();
        _btnWatch.SetActive(isCanViewVideo && FenvoRoManage.isHaveRewardedVideo());
        // When the watch button is hidden, the price block drops to y = -60.
        _myDiamondNeed.transform.parent.localPosition = new Vector3(0, _btnWatch.activeSelf ? 0 : -60);
    }

    private void Loading_OnCompleted()
    {
        gameObject.SetActive(false);
    }

    private void UserData_ChangeDiamondEvent()
    {
        if (GameController.instance._myShop != null)
            GameController.instance._myShop.SetActive(false);

        _myDiamondHave.text = UserData.GetDiamond().ToString();
    }

    private void ApplovinController_OnReceived()
    {
        // A reward that arrives while the diamond shop is open does not revive.
        if (!ShopDiamondScript.isShowShop)
        {
            GameController.instance.SaveMeSuccessed();
            GameController.isHelpMe = false;
            gameObject.SetActive(false);
        }
    }

    private void OnDisable()
    {
        ApplovinController.OnReceived -= ApplovinController_OnReceived;
        UserData.ChangeDiamondEvent -= UserData_ChangeDiamondEvent;
        Loading.OnCompleted -= Loading_OnCompleted;
    }

    public static void ResetSaveMe()
    {
        _numberDiamondNeed = 10;
        PlayerPrefs.SetString("DIAMOND_NEED", _numberDiamondNeed.ToString());
        isCanViewVideo = true;
        PlayerPrefs.SetString("SAVEMEBYWATCH", "true");
    }

    public static void ResetSaveMeSaved()
    {
        // Falls back to 5 diamonds, with video allowed, when nothing is stored.
        _numberDiamondNeed = int.Parse(PlayerPrefs.GetString("DIAMOND_NEED", "5"));
        isCanViewVideo = bool.Parse( PlayerPrefs.GetString("SAVEMEBYWATCH", "true"));
    }

    public void DiamondSaveMeButton()
    {
        SoundController.instance.PlayMusic(1, false);
        if (UserData.DIAMOND >= _numberDiamondNeed)
        {
            UserData.AddDiamond(-_numberDiamondNeed);
            GoogleAnalytics.instance.LogScreen("Save me " + _numberDiamondNeed);
            // The price doubles per paid revive (10, 20, 40 and so on) and is kept across
            // sessions.
            _numberDiamondNeed *= 2;
            PlayerPrefs.SetString("DIAMOND_NEED", _numberDiamondNeed.ToString());
            GameController.instance.SaveMeSuccessed();
            GameController.isHelpMe = false;
            gameObject.SetActive(false);
        }
        else
        {
            GameController.instance.ShowShop();
        }
    }

    public void WatchFreeVideo()
    {
        SoundController.instance.PlayMusic(1, false);
        // Marked as used before the video plays, so it is not offered again even if the reward
        // never arrives.
        isCanViewVideo = false;
        PlayerPrefs.SetString("SAVEMEBYWATCH", "false");
        _btnWatch.SetActive(false);
        FenvoRoManage.ShowRewardedVideo();
    }

    public void HomeButton()
    {
        SoundController.instance.PlayMusic(1, false);
        GameController.instance._panelLoading.SetActive(true);
        Loading.LOADINGADS = "GAMEOVER";
    }

    public void ReplayButton()
    {
        SoundController.instance.PlayMusic(1, false);
        GameController.isHelpMe = false;
        GameController.instance.RESETGAME();
        gameObject.SetActive(false);
    }
}
