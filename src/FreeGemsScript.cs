/*
 * Drives the treasure screen, which switches between a friend-gift panel and a daily chest that
 * can be opened once per calendar day. On enable it shows the friend panel when the main menu
 * flagged a message, and the daily panel otherwise. It also asks for a Facebook login once per
 * run. Opening the chest grants gems and stores the next allowed day in PlayerPrefs as
 * "year;month;day", then starts a countdown that LateUpdate refreshes about once a minute. The
 * Spine completion handler swaps the opening animation for a looping one only after a chest open
 * has set isNeedChangeState.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Spine;

public class FreeGemsScript : MonoBehaviour
{
    private enum TABFREE
    {
        MISSION,
        FRIEND,
        DAILYGIFT
    }
    /// <summary>
    /// Tracks which panel is showing, so CommonBtn can ignore a press on the tab already open.
    /// </summary>
    private TABFREE _myTab;

    public GameObject missionO;
    public GameObject friendO;
    public GameObject dailyO;

    public GameObject _btnReceivedOff;
    public GameObject imgNew;

    public SkeletonAnimation _mychest;
    private DateTime _myTime;
    /// <summary>
    /// Midnight of the day the chest opens again, or DateTime.MinValue when no date is stored.
    /// </summary>
    private DateTime _myTimeForGift;
    private TimeSpan _mydeltaTime;
    public Text _txtTimeForGift;

    public Text _numberDiamond;
    private bool isNeedChangeState;

    private bool isNeedShowTime;
    private float _tempTime;

    void LateUpdate()
    {
        if (isNeedShowTime)
        {
            _tempTime += Time.deltaTime;
            // Frame time builds up until it passes 60 seconds, so the countdown text can lag by up
            // to a minute. Hours and minutes are enough because the target is never more than a
            // day ahead.
            if (_tempTime > 60)
            {
                _tempTime = 0;
                _mydeltaTime = _myTimeForGift - DateTime.Now;
                _txtTimeForGift.text = _mydeltaTime.Hours + "h:" + _mydeltaTime.Minutes + "m";
            }
        }
    }

    public Image imgChest;
    public Sprite chestopen;
    public Sprite chestclose;
    void OnEnable()
    {
        imgChest.sprite = chestopen;
        isNeedChangeState = false;
        if (MainMenuScript.isHaveMessage)
        {
            ActiveFriendGift();
            // Clearing the flag here stops MainMenuScript.Update from reopening this screen on
            // every frame.
            MainMenuScript.isHaveMessage = false;
        }
        else
        {
            ActiveDailyGift();
        }

        // isLoginRequest is static, so the login prompt happens once per app run, not on each
        // opening of the screen.
        if (!isLoginRequest) {
            DFB.FBLogin();
            isLoginRequest = true;
        }
        GoogleAnalytics.instance.LogScreen("Shows Treasure screen");
    }

    void OnDisable()
    {
        imgChest.sprite = chestclose;
    }

    public void CommonBtn(int id)
    {
        SoundController.instance.PlayMusic(1, false);
        switch (id)
        {
            case 0://back btn
                gameObject.SetActive(false);
                MainMenuScript._myScreen = SCREEN.MAIN;
                break;
            case 2:
                if (Facebook.Unity.FB.IsLoggedIn)
                {
                    DFB.AskFromFriends();
                }
                else
                {
                    DFB.FBLogin();
                }
                break;
            case 3:
                if (_myTab == TABFREE.FRIEND)
                {
                    Debug.Log("Lặp rồi !");
                }
                else
                {
                    ActiveFriendGift();
                }
                break;
            case 4:
                if (_myTab == TABFREE.DAILYGIFT)
                {
                    Debug.Log("Lặp rồi !");
                }
                else
                {
                    ActiveDailyGift();
                }
                break;
            case 5:
                _mychest.state.SetAnimation(0, "2_chest_mo", false);
                // state_Complete acts only while isNeedChangeState is true, so each open switches
                // to the looping animation once.
                _mychest.state.Complete += state_Complete;
                isNeedChangeState = true;
                // Random.Range gives 0..1249, which % 20 turns into 0..19 and * 5 into 0..95 gems
                // in steps of 5. For example, 1234 % 20 = 14 gives 70 gems.
                int temp = UnityEngine.Random.Range(0, 1250)%20 * 5;
                UserData.AddDiamond(temp);
                _numberDiamond.gameObject.SetActive(true);
                imgNew.SetActive(false);
                _numberDiamond.text = "+" + temp;
                // The next claim opens at midnight after the day ActiveDailyGift read the clock
                // into _myTime, not 24 hours after this claim.
                _myTimeForGift = _myTime.Date.AddDays(1);
                // The time of day is dropped; getLastTimeGift and MainMenuScript.isDailyGift parse
                // this same three-part format.
                PlayerPrefs.SetString("DAILY_GIFT_TIME", _myTimeForGift.Year + ";" + _myTimeForGift.Month + ";" + _myTimeForGift.Day);
                _btnReceivedOff.SetActive(true);
                isNeedShowTime = true;
                _mydeltaTime = getLastTimeGift() - DateTime.Now;
                _txtTimeForGift.text = _mydeltaTime.Hours + "h:" + _mydeltaTime.Minutes + "m";
                break;
        }
    }

    /// <summary>
    /// Runs on every Spine completion; the flag makes it act only on the first one after a chest
    /// open.
    /// </summary>
    void state_Complete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        if (isNeedChangeState)
        {
            isNeedChangeState = false;
            _mychest.state.SetAnimation(0, "3_chest_mo2", true);
        }
    }

    /// <summary>
    /// The gift is free when no date is stored or the clock is past the stored midnight. Otherwise
    /// the button is covered and the remaining time is shown.
    /// </summary>
    private void ActiveDailyGift()
    {
        _myTab = TABFREE.DAILYGIFT;
        dailyO.SetActive(true);
        friendO.SetActive(false);
        _myTime = DateTime.Now;
        _myTimeForGift = getLastTimeGift();
        _numberDiamond.gameObject.SetActive(false);
        if (_myTimeForGift == DateTime.MinValue || _myTime.CompareTo(_myTimeForGift) > 0)
        {
            isNeedShowTime = false;
            _txtTimeForGift.text = "Free for now!";
            _btnReceivedOff.SetActive(false);
            _mychest.state.SetAnimation(0, "1_chestClose", true);
            // A flag of 1 means MainMenuScript.isDailyGift scheduled reminder 1250. Cancelling it
            // and resetting the flag lets a later wait schedule a new one.
            if (PlayerPrefs.GetInt("NOTIFICATION_LOCAL", 0) == 1)
            {
                try
                {
                    PushNotification.CancelNotification(1250);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }
                PlayerPrefs.SetInt("NOTIFICATION_LOCAL", 0);
            }
        }
        else
        {
            _mychest.state.SetAnimation(0, "1_chestClose", false);
            _btnReceivedOff.SetActive(true);
            isNeedShowTime = true;
            // For example, at 18:30 with the next midnight stored, this shows "5h:30m".
            _mydeltaTime = _myTimeForGift - _myTime;
            _txtTimeForGift.text = _mydeltaTime.Hours + "h:" + _mydeltaTime.Minutes + "m";
        }
    }

    private void ActiveFriendGift()
    {
        isNeedShowTime = false;
        _myTab = TABFREE.FRIEND;
        friendO.SetActive(true);
        dailyO.SetActive(false);
    }

    /// <summary>
    /// Returns midnight of the stored day, or DateTime.MinValue with no key. A value without three
    /// numeric parts makes indexing or int.Parse throw.
    /// </summary>
    DateTime getLastTimeGift()
    {
        if (!PlayerPrefs.HasKey("DAILY_GIFT_TIME"))
        {
            return DateTime.MinValue;
        }
        string[] tempS = PlayerPrefs.GetString("DAILY_GIFT_TIME").Split(';');
        return new DateTime(int.Parse(tempS[0]), int.Parse(tempS[1]), int.Parse(tempS[2]));
    }
    private static bool isLoginRequest = false;
}
