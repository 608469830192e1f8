/*
 * Runs a prize wheel. ClickWheel starts a spin, either free once a day or for 50 gems, and a
 * second click or a 15-second timeout starts the slowdown. Calculate picks a weighted prize slot
 * and a starting speed. LateUpdate turns the wheel and, when the speed runs out, calls
 * ApplyReward, which sets the gem amount and the message text. The next free-spin date is kept in
 * PlayerPrefs under SPIN_TIME, and a stacking double-reward count is kept under X2_SPIN.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SpinWheel : MonoBehaviour
{
    /// <summary>
    /// Static, so all instances share it; it is true from the start of a spin until the slowdown
    /// passes zero.
    /// </summary>
    public static bool spinning;
    public static bool isShowReward = false;

    /// <summary>
    /// Gem amount of the last result, already multiplied by any double-reward count; set in
    /// ApplyReward.
    /// </summary>
    public static int _DiamondReward;
    public static int idReward;
    /// <summary>
    /// False while the wheel turns at full speed, true once the slowdown set up by Calculate has
    /// begun.
    /// </summary>
    private bool _spinStop = false;
    /// <summary>
    /// Degrees turned per frame during the slowdown; it drops by _deltaMoveStop each frame until it
    /// goes below zero.
    /// </summary>
    private float count;

    private int PRICE_SPIN = 50;
    private string TXT_PRICE_SPIN = "50";

    public Text _myTextButton;
    public Text _myTextTime;

    public SpinAwardMove Reward;
    public Text _txtReward;

    private int _i;

    /// <summary>
    /// Weight of each slot out of 100 (they sum to 100), indexed the same way as _anglesMe and the
    /// cases in ApplyReward.
    /// </summary>
    private int[] _percents = { 20, 5, 20, 10, 10, 10, 15, 10 };

    /// <summary>
    /// Target angle of each of the eight slots, 45 degrees apart.
    /// </summary>
    private int[] _anglesMe = { 45, 90, 135, 180, 225, 270, 315, 360 };
    private float _deltaMoveStop = 0.1f;

    private float _zRotate;
    private float _zDelta;

    private GameObject totalObject;
    private bool isFreeSpin;
    private bool isHaveFreeItem = false;
    private float _tempTime;
    private TimeSpan _mydeltaTime;
    private DateTime _myTimeForGift;

    private bool isHaveX2 = false;
    private int numberX2 = 0;

    public GameObject _borderX2;
    public GameObject _iconGems;

    private float _tempTimeX2;
    /// <summary>
    /// Weights summing to 100 for the hundreds digit of the treasure prize in CalculateTreasure.
    /// </summary>
    private int[] _percentValue = { 28, 23, 17, 12, 8, 5, 3, 2, 1, 1 };

    /// <summary>
    /// Resets the panel each time it opens: hides the reward, decides free or paid from the stored
    /// date, and reloads the double-reward count so the border shows only when that count is
    /// nonzero.
    /// </summary>
    void OnEnable()
    {
        GoogleAnalytics.instance.LogScreen("Shows Thiên địa chi luân");
        spinning = false;
        if (totalObject == null)
        {
            // Cached once; BtnExit hides this grandparent object.
            totalObject = transform.parent.parent.gameObject;
        }
        Reward.gameObject.SetActive(false);
        isShowReward = false;

        CheckTime();
        if (isFreeSpin)
        {
            _myTextButton.text = "Free";
            _iconGems.SetActive(false);
        }
        else
        {
            _myTextButton.text = TXT_PRICE_SPIN;
            _iconGems.SetActive(true);
        }
        _tempTime = 0;

        isHaveFreeItem = false;
        numberX2 = PlayerPrefs.GetInt("X2_SPIN", 0);
        isHaveX2 = numberX2 != 0;
        _borderX2.SetActive(isHaveX2);
        _tempTimeX2 = 0;
    }

    void OnDisable()
    {
        // Closing the panel while a result is shown collects the reward, so it is not lost.
        if (isShowReward)
        {
            Reward.GetGift();
            isShowReward = false;
        }
    }

    public Transform[] _myChilds;
    private Color32 pinkColor = new Color32(214, 58, 137, 255);
    private Color32 grayColor = new Color32(55, 55, 55, 255);

    private float _timeAutoStop;

    private void LateUpdate()
    {
        if (spinning)
        {
            if (!_spinStop)
            {
                // Full-speed phase turns a fixed 20 degrees per frame; after 15 seconds ClickWheel
                // is called to start the slowdown.
                transform.Rotate(0, 0, 20);
                _timeAutoStop -= Time.deltaTime;
                if (_timeAutoStop < 0)
                {
                    ClickWheel();
                }
            }
            else
            {
                transform.Rotate(0, 0, count);
                count -= _deltaMoveStop;

                // Near the end of the slowdown, the eight child items are set upright on every
                // frame, so _myChilds needs at least eight entries.
                if (count < 10)
                {
                    for (int i = 0; i < 8; i++)
                        _myChilds[i].rotation = Quaternion.identity;
                }

                // Slowdown finished: the prize picked in Calculate is applied and the button label
                // goes back to free or paid.
                if (count < 0f)
                {
                    spinning = false;
                    ApplyReward(idReward);
                    Reward.gameObject.SetActive(true);
                    isShowReward = true;
                    if (isFreeSpin)
                    {
                        _myTextButton.text = "Free";
                        _iconGems.SetActive(false);
                    }
                    else
                    {
                        _myTextButton.text = TXT_PRICE_SPIN;
                        _iconGems.SetActive(true);
                    }
                }
            }
        }

        // While no free spin is available, the countdown refreshes once per second, and the free
        // spin unlocks once the stored midnight has passed.
        if (!isFreeSpin)
        {
            _tempTime += Time.deltaTime;
            if (_tempTime > 1)
            {
                _tempTime = 0;
                CheckTime();
                if (isFreeSpin && !spinning)
                {
                    _myTextButton.text = "Free";
                    _iconGems.SetActive(false);
                }
            }
        }

        // A nonzero double-reward count makes its border blink, toggling every half second.
        if (isHaveX2)
        {
            _tempTimeX2 += Time.deltaTime;
            if (_tempTimeX2 > 0.5f)
            {
                _tempTimeX2 = 0;
                _borderX2.SetActive(!_borderX2.activeSelf);
            }
        }
    }


    /// <summary>
    /// Acts by state. When idle, it collects any shown reward and starts a spin if the spin is free
    /// or affordable. During the full-speed phase, it begins the slowdown. During the slowdown, it
    /// does nothing.
    /// </summary>
    public void ClickWheel()
    {
        if (!spinning)
        {
            if (isShowReward)
            {
                Reward.GetGift();
                isShowReward = false;
            }
            if (isFreeSpin || UserData.DIAMOND >= PRICE_SPIN)
            {
                spinning = true;
                _spinStop = false;
                _myTextButton.text = "Stop";
                _iconGems.SetActive(false);

                // Reread here because ApplyReward may have changed the stored count after the last
                // spin.
                numberX2 = PlayerPrefs.GetInt("X2_SPIN", 0);
                isHaveX2 = numberX2 != 0;
                _borderX2.SetActive(isHaveX2);
                if (isFreeSpin)
                {
                    isFreeSpin = false;
                    // A daily free spin sets the next one to the coming midnight, stored as
                    // year;month;day. A free spin won by Try again leaves that timer alone.
                    if (!isHaveFreeItem)
                    {
                        _myTimeForGift = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                        _myTimeForGift = _myTimeForGift.AddDays(1);
                        PlayerPrefs.SetString("SPIN_TIME", _myTimeForGift.Year + ";" + _myTimeForGift.Month + ";" + _myTimeForGift.Day);
                        ShowTime();
                        _tempTime = 0;
                    }
                    else
                    {
                        isHaveFreeItem = false;
                    }

                }
                else
                {
                    UserData.AddDiamond(-PRICE_SPIN);

                    GoogleAnalytics.instance.LogScreen("Use 50 gems to Thiên địa chi luân");
                }
                // Seconds of full speed before LateUpdate stops the wheel on its own.
                _timeAutoStop = 15;
            }
            else
            {
                Reward.ShowNotEnoughGems();
            }
        }
        else if (!_spinStop)
        {
            _spinStop = true;
            Calculate();
        }
    }

    private void Calculate()
    {
        // Gives a value from 0 to 99, and the loop subtracts weights until the value goes
        // negative. For example, 27 becomes 7, then 2, then -18, which picks slot 2. The weights
        // sum to 100, so _i always ends between 0 and 7.
        int random = UnityEngine.Random.Range(0, 1250) % 100;

        for (_i = 0; _i < _percents.Length; _i++)
        {
            random -= _percents[_i];
            if (random < 0) break;
        }

        idReward = _i;

        _zRotate = transform.eulerAngles.z;
        // Degrees still to turn, aimed 32 short of the slot angle, and wrapped so the result is
        // not negative.
        _zDelta = _anglesMe[idReward] - 32 - _zRotate;
        if (_zDelta < 0)
        {
            _zDelta = _zDelta + 360;
        }

        // Slowing by 0.1 per frame covers about count squared divided by 0.2 degrees, so this
        // start speed matches _zDelta. Each check below adds 180 to count squared to lengthen
        // short slowdowns. For example, _zDelta 200 gives about 6.3, then 14.8, then 20.
        count = Mathf.Sqrt(_zDelta * 2 * _deltaMoveStop);

        if (count < 20)
        {
            count = Mathf.Sqrt(count * count + 180);
        }
        if (count < 20)
        {
            count = Mathf.Sqrt(count * count + 180);
        }
    }

    private void ApplyReward(int idReward)
    {
        // Only the empty slot 5 uses the gray text color.
        if (idReward != 5)
        {
            _txtReward.color = pinkColor;
        }
        else
        {
            _txtReward.color = grayColor;
        }

        switch (idReward)
        {
            case 0:
                _DiamondReward = 20;
                // The label shows x followed by twice the count, so a count of 1 shows x2,
                // matching the multiplier applied below.
                _txtReward.text = "Congratulations ! You have just got 20 " + (isHaveX2 ? "x" + numberX2 * 2 : "") + " Gems";
                break;
            case 1:
                _DiamondReward = CalculateTreasure();
                _txtReward.text = "Unbelievable ! You are so lucky, " + _DiamondReward + " " + (isHaveX2 ? "x" + numberX2 * 2 : "") + " Gems are yours !";
                break;
            case 2:
                _DiamondReward = 40;
                _txtReward.text = "Nice ! You have just got 40 " + (isHaveX2 ? "x" + numberX2 * 2 : "") + " Gems";
                break;
            case 3:
                // Try again grants a free spin that ClickWheel uses without resetting the daily
                // timer.
                _DiamondReward = 0;
                isFreeSpin = true;
                isHaveFreeItem = true;
                _txtReward.text = "Try again !";
                _myTextTime.text = "";
                break;
            case 4:
                _DiamondReward = 80;
                _txtReward.text = "Awesome ! You have just got 80 " + (isHaveX2 ? "x" + numberX2 * 2 : "") + " Gems";
                break;
            case 5:
                _DiamondReward = 0;
                _txtReward.text = "Oops ! You have just got nothing :( Good luck next time";
                break;
            case 6:
                _DiamondReward = 60;
                _txtReward.text = "Great ! You have just got 60 " + (isHaveX2 ? "x" + numberX2 * 2 : "") + " Gems";
                break;
            case 7:
                _DiamondReward = 0;
                _txtReward.text = "Double rewards !";
                // Stacks: each hit raises the stored count by one.
                numberX2++;
                PlayerPrefs.SetInt("X2_SPIN", numberX2);
                break;
        }

        // Multiplies by twice the count; a count of 2 turns 40 gems into 160. The stored count is
        // then cleared, except after Try again or Double rewards, where it carries to the next
        // spin.
        if (isHaveX2)
        {
            _DiamondReward *= 2 * numberX2;
            if (idReward != 7 && idReward != 3)
            {
                PlayerPrefs.SetInt("X2_SPIN", 0);
            }
        }
    }

    /// <summary>
    /// Ignored mid-spin; otherwise returns to the main screen and hides the whole wheel panel.
    /// </summary>
    public void BtnExit()
    {
        if (!spinning)
        {
            MainMenuScript._myScreen = SCREEN.MAIN;
            totalObject.SetActive(false);
        }
    }

    /// <summary>
    /// Free when no date is stored or the stored midnight has passed; otherwise the countdown is
    /// refreshed and the spin stays paid. The string is parsed as year;month;day, the format
    /// written by ClickWheel.
    /// </summary>
    private void CheckTime()
    {
        if (!PlayerPrefs.HasKey("SPIN_TIME"))
        {
            isFreeSpin = true;
            _myTextTime.text = "";
        }
        else
        {
            string[] temp = PlayerPrefs.GetString("SPIN_TIME").Split(new char[] { ';' });
            _myTimeForGift = new DateTime(int.Parse(temp[0]), int.Parse(temp[1]), int.Parse(temp[2]));
            if (DateTime.Now.CompareTo(_myTimeForGift) > 0)
            {
                isFreeSpin = true;
                _myTextTime.text = "";
            }
            else
            {
                ShowTime();
                isFreeSpin = false;
            }
        }
    }


    private void ShowTime()
    {
        _mydeltaTime = _myTimeForGift - DateTime.Now;
        // Zero-padded hours, minutes and seconds, so 5 h 7 min 3 s shows 05 : 07 : 03. Days are
        // not shown, which fits a target at most one midnight away.
        _myTextTime.text = (_mydeltaTime.Hours >= 10 ? "" : "0") + _mydeltaTime.Hours + " : " + (_mydeltaTime.Minutes >= 10 ? "" : "0") + _mydeltaTime.Minutes + " : " + (_mydeltaTime.Seconds >= 10 ? "" : "0") + _mydeltaTime.Seconds;
    }

    private int CalculateTreasure()
    {
        // Picks the hundreds digit by weight, with 0 most likely, then adds a multiple of 5 from 0
        // to 95. For example, digit 2 with remainder 7 gives 35 + 200 = 235, so results run from 0
        // to 995.
        int random = UnityEngine.Random.Range(0, 1250) % 100;
        for (_i = 0; _i < _percentValue.Length; _i++)
        {
            random -= _percentValue[_i];
            if (random < 0) break;
        }
        return UnityEngine.Random.Range(0, 1250) % 20 * 5 + _i * 100;
    }
}
