/*
 * Keeps the gem counter in step through UserData's change event and opens each sub-screen from
 * MainMenuButton. Each screen is recorded in the static _myScreen, which the screens set back to
 * MAIN when they close. In _mainObjects, index 3 is the treasure screen, 4 is the more-gems screen
 * and 5 is the wheel. The music choice lives in isMusic and reaches PlayerPrefs and the volume
 * only through the settings confirm button. isDailyGift and isFreeSpin compare the clock with
 * "year;month;day" dates stored in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;

/// <summary>
/// Main menu: opens the sub-screens and handles the back key for each of them by checking
/// _myScreen.
/// </summary>
public class MainMenuScript : MonoBehaviour
{
    //0: Setting, 1:Leaderboard, 2:Shop
    public GameObject[] _mainObjects;

    public GameObject itemNew;

    public Text _myDiamondtxt;
    
    public static SCREEN _myScreen;
    public InputField _myChangeName;
    public GameObject _myMussicSettingOn, _myMussicSettingOff;
    private bool isMusic;

    /// <summary>
    /// While true, Update reopens the treasure screen every frame until FreeGemsScript's OnEnable
    /// clears it.
    /// </summary>
    public static bool isHaveMessage = false;
    
    public static MainMenuScript _instance;

    void Awake()
    {
        _instance = this;
        // A missing key reads as 1, so music starts on.
        isMusic = PlayerPrefs.GetInt("MyMusic", 1) == 1;
        AudioListener.volume = isMusic ? 1 : 0;
    }

    void Start()
    {
        isHaveMessage = false;
        FenvoRoManage.StartService();
        DFB.FBInit();
        DFB.CheckRequest();
        UserData.GetDiamond();
        _myMussicSettingOn.SetActive(isMusic);
        _myMussicSettingOff.SetActive(!isMusic);
        _myChangeName.text= PlayerPrefs.GetString("NameOfMe",string.Empty);
        _myScreen = SCREEN.MAIN;
        // The treasure screen opens before the wheel, so the wheel ends on top and _myScreen ends
        // as WHEEL.
        if (isDailyGift())
        {
            itemNew.SetActive(true);
            MainMenuButton(5);
        }
        else
        {
            itemNew.SetActive(false);
        }
        MainMenuButton(6);
    }
    void OnEnable()
    {
        // Attached only while enabled, so every AddDiamond updates the counter; OnDisable detaches
        // it.
        UserData.ChangeDiamondEvent += UserData_ChangeDiamondEvent;
        _myDiamondtxt.text = UserData.GetDiamond().ToString();
    }
    void OnDisable()
    {
        UserData.ChangeDiamondEvent -= UserData_ChangeDiamondEvent;
    }
    void UserData_ChangeDiamondEvent()
    {
        _myDiamondtxt.text = UserData.GetDiamond().ToString();
    }

    void Update()
    {
        // Back closes the top screen by checking in a fixed order; with nothing open it quits the
        // app. The treasure screen waits while the wheel is open on top of it.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (_myScreen.Equals(SCREEN.SETTING))
            {
                _myScreen = SCREEN.MAIN;
                _mainObjects[0].SetActive(false);
            }
            else if (_myScreen.Equals(SCREEN.LEADERBOARD))
            {
                _myScreen = SCREEN.MAIN;
                _mainObjects[1].SetActive(false);
            }
            else if (_myScreen.Equals(SCREEN.SHOP))
            {
                _myScreen = SCREEN.MAIN;
                _mainObjects[2].SetActive(false);
            }
            else if (_mainObjects[2] != null && _mainObjects[2].activeSelf)
            {
                _myScreen = SCREEN.MAIN;
                _mainObjects[2].SetActive(false);
            }
            else if (_mainObjects[3].activeSelf && !_mainObjects[5].activeSelf)
            {
                _myScreen = SCREEN.MAIN;
                _mainObjects[3].SetActive(false);
            }
            else if (_myScreen.Equals(SCREEN.MOREGEMS))
            {
                _myScreen = SCREEN.MAIN;
                _mainObjects[4].SetActive(false);
            } else if (_mainObjects[5].activeSelf)
            {
                // The back key is ignored while the wheel spins.
                if (!SpinWheel.spinning)
                {
                    _myScreen = SCREEN.MAIN;
                    _mainObjects[5].SetActive(false);
                }
            }
            else
            {
                Application.Quit();
            }
        }
        if (isHaveMessage)
        {
            MainMenuButton(5);
        }
    }
    

    public void MainMenuButton(int id)
    {        
        SoundController.instance.PlayMusic(1, false);
        switch (id)
        {
            case 0://Start game
                // Starting a game needs at least 5 gems; with fewer, the more-gems screen opens
                // instead.
                if (UserData.DIAMOND < 5)
                {
                    _myScreen = SCREEN.MOREGEMS;
                    _mainObjects[4].SetActive(true);
                }
                else
                {
                    SceneManager.LoadScene(1);
                }
                break;
            case 1://Setting
                _myScreen = SCREEN.SETTING;
                _myChangeName.text = PlayerPrefs.GetString("NameOfMe", string.Empty);
                // A music change closed without saving is dropped, as the name is.
                isMusic = PlayerPrefs.GetInt("MyMusic", 1) == 1;
                _myMussicSettingOn.SetActive(isMusic);
                _myMussicSettingOff.SetActive(!isMusic);
                _mainObjects[0].SetActive(true);
                break;
            case 2://Leaderboard
                _myScreen = SCREEN.LEADERBOARD;
                _mainObjects[1].SetActive(true);
                break;
            case 3://vote app
                FenvoRoManage.VoteMe(Application.bundleIdentifier);
                break;
            case 4://Shop
                _myScreen = SCREEN.SHOP;
                ShowShop();
                _mainObjects[2].SetActive(true);
                break;
            case 5://Treasure
                _myScreen = SCREEN.TREASURE;
                _mainObjects[3].SetActive(true);
                break;
            case 6://spin
                _myScreen = SCREEN.WHEEL;
                _mainObjects[5].SetActive(true);
                break;
        }
    }

    public void SettingButton(int id)
    {
        if(id==2)
        {
            // The toggle changes only isMusic and the icons. Volume and PlayerPrefs change on
            // confirm (id 1).
            isMusic=!isMusic;
            _myMussicSettingOn.SetActive(isMusic);
            _myMussicSettingOff.SetActive(!isMusic);
            SoundController.instance.PlayMusic(1, false);
            return;
        }
        if (id == 1)
        {
            PlayerPrefs.SetInt("MyMusic", isMusic ? 1 : 0);
            SoundController.instance.PlayMusic(1, false);
            AudioListener.volume = isMusic ? 1 : 0;
            CompleteChangeName();
        }
        // Any id other than 1 or 2 closes settings without saving.
        _myScreen = SCREEN.MAIN;
        _mainObjects[0].SetActive(false);
    }

    public void CompleteChangeName()
    {
        string temp = _myChangeName.text.Trim();
        // An empty or whitespace-only name is saved as "guest".
        if (temp.Equals(string.Empty))
        {
            temp = "guest";
        }        
        PlayerPrefs.SetString("NameOfMe", temp);        
    }

    /// <summary>
    /// Returns true when no claim date is stored or the clock is past the stored midnight.
    /// Otherwise it schedules reminder 1250 for the remaining minutes once, with NOTIFICATION_LOCAL
    /// as the guard. For example, at 18:30 with the next midnight stored, the reminder is set for
    /// 330 minutes.
    /// </summary>
    public static bool isDailyGift()
    {
        if (!PlayerPrefs.HasKey("DAILY_GIFT_TIME"))
        {
            return true;
        }
        string[] tempS = PlayerPrefs.GetString("DAILY_GIFT_TIME").Split(';');
        DateTime temp = new DateTime(int.Parse(tempS[0]), int.Parse(tempS[1]), int.Parse(tempS[2]));
        if (DateTime.Now.CompareTo(temp) > 0)
        {
            return true;
        }
        TimeSpan deltaTime = temp - DateTime.Now;
        if (PlayerPrefs.GetInt("NOTIFICATION_LOCAL", 0) == 0)
        {
            PushNotification.SendNotification(1250, (long)deltaTime.TotalMinutes, "Hey ! We have gift for you today !", "Let play and enjoy with us !", Color.white, true, true, true, string.Empty, PushNotification.NotificationExecuteMode.Inexact);
            PlayerPrefs.SetInt("NOTIFICATION_LOCAL", 1);
        }
        return false;
    }

    /// <summary>
    /// Uses the same date rule for SPIN_TIME, without a reminder.
    /// </summary>
    public static bool isFreeSpin()
    {
        if (!PlayerPrefs.HasKey("SPIN_TIME"))
        {
            return true;
        }
        string[] tempS = PlayerPrefs.GetString("SPIN_TIME").Split(';');
        DateTime temp = new DateTime(int.Parse(tempS[0]), int.Parse(tempS[1]), int.Parse(tempS[2]));
        if (DateTime.Now.CompareTo(temp) > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Loads the shop prefab on first use and parents it beside the settings panel; later calls
    /// only re-enable it.
    /// </summary>
    public void ShowShop()
    {
        if (_mainObjects[2] == null)
        {
            _mainObjects[2] = Instantiate(Resources.Load("Prefabs/Shop")) as GameObject;
            _mainObjects[2].transform.SetParent(_mainObjects[0].transform.parent);
            _mainObjects[2].transform.localScale = Vector3.one;
            _mainObjects[2].transform.localPosition = new Vector3(0, 0, -0.5f);
        }
        else
        {
            _mainObjects[2].SetActive(true);
        }
    }
}
