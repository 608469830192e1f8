/*
 * Runs the startup ad screen shown before gameplay. On the first load in a session it starts the
 * ad service, fetches an ad id from a web service, then shows ads. Meanwhile a ten-second
 * countdown fades the cover image and animates dots until the screen closes itself. The static
 * isLoadFirst flag makes every later load skip straight to gameplay, and the fetch coroutine hands
 * its result to LateUpdate through isReadComplete. closeAds is the single exit that enables
 * gameplay and the controller and hides this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FirstAdsScript : MonoBehaviour
{
    /// <summary>
    /// Static, so their values persist across scene reloads; once isCompleteView is true,
    /// LateUpdate closes the screen on every frame it runs.
    /// </summary>
    public static bool isCompleteView,isLoadFirst;
    public GameObject adsAbbudiz, gamePlay, controlelr,_applovinObject,_chartbootObject;
    public Text mynumber;
    public Image _main;
    int number;
    int oldnumber;
    bool isReadComplete;
    float timeCount;
    int countColor;
    /// <summary>
    /// Subtracts 3 from alpha each frame, so _main needs 255 / 3 = 85 frames to fade fully, tracked
    /// by countColor.
    /// </summary>
    Color32 deltaColor = new Color32(0, 0, 0, 3);
    private void Awake()
    {
        Screen.SetResolution(720, 1280, true, 30);
        StartCoroutine(WaitForScreenChange(true));
    }

    /// <summary>
    /// Remembers the size read in the same frame as Awake, waits two frames, then reapplies that
    /// size with the current fullscreen flag.
    /// </summary>
    private IEnumerator WaitForScreenChange(bool fullscreen)
    {
        int width = Screen.width;
        int height = Screen.height;
        Screen.fullScreen = fullscreen;

        // Wait two frames
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        Screen.SetResolution(width, height, Screen.fullScreen);
    }
    // Use this for initialization
    void Start()
    {
        if (isLoadFirst)
        {
            closeAds();
            return;
        }
        FenvoRoManage.StartService();
        if (!FenvoRoManage.isAds)
        {
            closeAds();
            return;
        }

        FenvoRoManage.ShowAds(true, true, false);
        number = 10;
        oldnumber = 10;
        isCompleteView = false;
        isReadComplete = false;       
        StartCoroutine(getIdAds());
    }

   
    // Update is called once per frame
    void LateUpdate()
    {
        if (Input.GetKeyDown(KeyCode.X))
        {
            closeAds();
        }
        if (isReadComplete)
        {
            LoadFirstAds();
            isReadComplete = false;
        }
        if (isCompleteView)
        {
            closeAds();
        }
        // Countdown: after 3.4 s, number is (int)6.6 = 6. The dots only change once the fade has
        // finished, so closing at 0 also waits for the fade.
        timeCount += Time.deltaTime;
        number = (int)(10 - timeCount);
        if (countColor < 255)
        {
            _main.color = _main.color - deltaColor;
            countColor += 3;
        }
        else if (oldnumber != number)
        {
            // Cycles as number falls: 9 gives ". .", 8 gives ".", 7 gives ". . .".
            if (number % 3 == 0)
            {
                mynumber.text = ". .";
            }
            else if (number % 3 == 1)
            {
                mynumber.text = ". . .";
            }
            else
            {
                mynumber.text = ".";
            }
            oldnumber = number;
            if (number <= 0)
            {
                closeAds();
            }
        }
    }
    void closeAds()
    {
        isLoadFirst = true;
        isCompleteView = true;
        gamePlay.SetActive(true);
        controlelr.SetActive(true);
        this.gameObject.SetActive(false);
    }

    IEnumerator getIdAds()
    {
        WWW www = new WWW("http://ads.example/manager/index.php/services/getads?comid=" + Application.bundleIdentifier);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError(www.error);
            // Falls back to the last stored id, or 1 if none was ever saved.
            FenvoRoManage.myAds = PlayerPrefs.GetInt("ID_ADS", 1);
            isReadComplete = true;
        }
        else
        {
            try
            {
                // Takes the single character just before the last double quote as the id digit, so
                // a reply ending "3" gives 3; a missing quote or a non-digit throws and is caught
                // below.
                int index = www.text.LastIndexOf('"');
                FenvoRoManage.myAds = System.Convert.ToInt32(www.text.Substring(index - 1, 1));
                PlayerPrefs.SetInt("ID_ADS", FenvoRoManage.myAds);
            }
            catch (System.Exception e)
            {
                Debug.Log(e.Data.ToString());
                FenvoRoManage.myAds = PlayerPrefs.GetInt("ID_ADS", 1);
            }
            finally
            {
                // Set on both the error and the success path, so LateUpdate moves on to
                // LoadFirstAds either way.
                isReadComplete = true;
            }
        }
    }
    void LoadFirstAds()
    {
        Debug.Log("My Ads : " + FenvoRoManage.myAds);
        _applovinObject.SetActive(true);
        // On the very first launch the ad is skipped and the screen closes at once; later launches
        // show ads.
        if (PlayerPrefs.GetInt("isFirst", 0) == 0)
        {
            PlayerPrefs.SetInt("isFirst", 1);
            closeAds();
            return;
        }
        else
        {
            FenvoRoManage.ShowAds(false, false, true);
        }
    }
}
