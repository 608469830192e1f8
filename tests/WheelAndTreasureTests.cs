/*
 * Scripts the daily wheel and treasure chest and checks their gem accounting against saved
 * preferences. One spin per day is free and later spins cost 50 gems. Each wheel slot has its own
 * prize rule, including a doubling counter kept in X2_SPIN. The chest pays once a day, and its
 * reminder notification is scheduled only once and cancelled when the chest becomes free again.
 * The Spin helper waits until the wheel has stopped, so each assertion sees a finished spin.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class WheelAndTreasureTests
{
    /// <summary>
    /// Taps once to start the wheel and, when stop is true, once more to stop it, then waits in
    /// half-second steps until the static spinning flag clears.
    /// </summary>
    static void Spin(bool stop = true)
    {
        App.Do("tap Wheel ClickWheel");
        if (stop) App.Do("tap Wheel ClickWheel");
        while (SpinWheel.spinning) App.Do("wait 0.5");
    }

    [Fact]
    public void OneFreeSpinADayThenSpinsCost50()
    {
        App.Start(null, () => PlayerPrefs.SetInt("DIAMOND", 60));
        Assert.Equal("Free", App.Text("_myTextButton"));
        App.Do("tap Wheel ClickWheel");
        Assert.Equal("Stop", App.Text("_myTextButton"));
        Spin();
        Assert.NotNull(App.Find("Reward"));
        int prize = SpinWheel._DiamondReward;
        App.Do("tap Reward GetGift");
        Assert.Matches(new Regex(@"^\d\d : \d\d : \d\d$"), App.Text("_myTextTime"));
        App.Do("tap Wheel BtnExit", "tap Menu MainMenuButton 6");
        Assert.Equal(60 + prize, App.Gems);
        Assert.Equal("50", App.Text("_myTextButton"));
        // Without the second tap the wheel stops by itself within 15 seconds; the gems are 60 +
        // prize - 50, i.e. 10 + prize.
        Spin(false);
        App.Do("wait 15");
        Assert.False(SpinWheel.spinning);
        Assert.Equal(10 + prize, App.Gems);
        Assert.NotNull(App.Find("Reward"));

        App.Do("tap Reward GetGift");
        // Adds -Gems + 49, which sets the total to exactly 49, one gem below the spin price.
        UserData.AddDiamond(-App.Gems + 49);
        App.Do("tap Wheel ClickWheel");
        Assert.False(SpinWheel.spinning);
        Assert.Equal(49, App.Gems);
        Assert.Equal("Not enough gems ! You need 50 gems for a spin", App.Text("_txtMessage"));
    }

    [Fact]
    public void PrizesFollowTheirRules()
    {
        App.Start(null, () => PlayerPrefs.SetInt("DIAMOND", 100000));
        // Gem prize for each idReward. The -1 for id 1 marks the variable prize, which is checked
        // by its own rule.
        int[] gemPrizes = { 20, -1, 40, 0, 80, 0, 60, 0 };
        bool free = true, doubledPaid = false, seenRetry = false;
        // Spins up to 80 times, stopping early once both a doubled paid prize and a retry (id 3)
        // have been seen.
        for (int i = 0; i < 80 && !(doubledPaid && seenRetry); i++)
        {
            int gems = App.Gems, x2 = PlayerPrefs.GetInt("X2_SPIN", 0);
            Spin();
            int id = SpinWheel.idReward;
            App.Do("tap Reward GetGift");
            // For a paid spin the 50-gem cost is added back, so paid is the prize alone.
            int paid = App.Gems - gems + (free ? 0 : 50);
            // Id 7 pays nothing; otherwise a counter of n multiplies the prize by 2n. For example,
            // with X2_SPIN = 1, id 4 pays 80 * 2 = 160, and with a counter of 2 it pays 320.
            int times = id == 7 ? 0 : x2 == 0 ? 1 : 2 * x2;
            if (id == 1) Assert.True(paid % times == 0 && paid / times % 5 == 0 && paid / times <= 995);
            else Assert.Equal(gemPrizes[id] * times, paid);
            // Id 7 raises the counter by one, id 3 keeps it, and every other id resets it to 0.
            Assert.Equal(id == 7 ? x2 + 1 : id == 3 ? x2 : 0, PlayerPrefs.GetInt("X2_SPIN", 0));
            doubledPaid |= x2 > 0 && gemPrizes[id] > 0;
            seenRetry |= id == 3;
            // Only a retry (id 3) makes the next spin free.
            free = id == 3;
            Assert.Equal(free ? "Free" : "50", App.Text("_myTextButton"));
        }
        Assert.True(doubledPaid && seenRetry);
    }

    [Fact]
    public void TreasureChestOpensOnceADayAndRemindsOnce()
    {
        App.Start();
        Assert.Equal("Free for now!", App.Text("_txtTimeForGift"));
        App.Do("tap Treasure CommonBtn 5");
        // The run starts with no gems, so the whole count is the chest prize: a multiple of 5, at
        // most 95, echoed with a leading "+".
        Assert.True(App.Gems % 5 == 0 && App.Gems <= 95);
        Assert.Equal("+" + App.Gems, App.Text("_numberDiamond"));
        Assert.Matches(new Regex(@"^\d+h:\d+m$"), App.Text("_txtTimeForGift"));

        // Restarts with the saved data: the chest is not offered again and reminder 1250 is
        // scheduled.
        App.Start(App.Data);
        Assert.Null(App.Find("Treasure"));
        Assert.Contains("[Notification] 1250 in", App.Output.ToString());
        App.Do("tap Menu MainMenuButton 5");
        Assert.NotNull(App.Find("_btnReceivedOff"));
        // A further restart must not schedule the reminder a second time.
        App.Start(App.Data);
        Assert.DoesNotContain("[Notification] 1250 in", App.Output.ToString());

        DateTime yesterday = DateTime.Now.AddDays(-1);
        // Backdating DAILY_GIFT_TIME, stored as "year;month;day", makes the chest free again,
        // cancels reminder 1250 and clears NOTIFICATION_LOCAL.
        App.Start(App.Data, () => PlayerPrefs.SetString("DAILY_GIFT_TIME", yesterday.Year + ";" + yesterday.Month + ";" + yesterday.Day));
        Assert.Equal("Free for now!", App.Text("_txtTimeForGift"));
        Assert.Contains("[Notification] cancel 1250", App.Output.ToString());
        Assert.Equal(0, PlayerPrefs.GetInt("NOTIFICATION_LOCAL", 0));
    }
}
