/*
 * Checks that shop purchases change the gem count only when the purchase is answered as paid. An
 * unpaid buy, whether reached from the main menu or from the in-game save-me screen, leaves the
 * saved count and its label untouched. Each paid pack adds its own amount exactly once.
 */
using OnePF;
using UnityEngine;
using Xunit;

public class ShopTests
{
    [Fact]
    public void UnpaidPurchasesGrantNothing()
    {
        App.Start(null, () => PlayerPrefs.SetInt("DIAMOND", 7));
        App.Do("tap Menu MainMenuButton 4", "tap Shop BuyItem 1", "wait 0.1");
        Assert.Equal(7, App.Gems);
        Assert.Equal("7", App.Text("_txtDiamond"));

        // The second route into the shop goes through the save-me button in a running game; the
        // count must stay at 5 and the output must report the failure.
        App.StartGame(App.Stuck, 30, 5, 30, 30, 30);
        App.Do("wait 2", "tap HelpMe DiamondSaveMeButton", "tap Shop BuyItem 4", "wait 0.1");
        Assert.Equal(5, App.Gems);
        Assert.Contains("Purchase failed", App.Output.ToString());
    }

    [Fact]
    public void PaidPacksGrantTheirGemsOnce()
    {
        App.Start();
        OpenIAB.AnswerPaid(true);
        App.Do("tap Menu MainMenuButton 4");
        int gems = 0;
        // Amounts for BuyItem 1 to 4, read as packs[pack - 1]; the running total catches double
        // grants, e.g. after packs 1 and 2 it must be 500 + 1100 = 1600.
        int[] packs = { 500, 1100, 2400, 16000 };
        for (int pack = 1; pack <= 4; pack++)
        {
            App.Do("tap Shop BuyItem " + pack, "wait 0.1");
            gems += packs[pack - 1];
            Assert.Equal(gems, App.Gems);
            Assert.Equal(gems.ToString(), App.Text("_txtDiamond"));
        }
    }
}
