/*
 * Checks the ads through the App driver. An interstitial appears only when the game starts again
 * on an existing data folder, not on its first start. The rescue video revives the stuck board
 * once per game. The menu and shop videos each add 20 gems, and the menu one also starts a game.
 * The share and rate buttons on game over are checked by the lines they print.
 */
using UnityEngine;
using Xunit;

public class AdsTests
{
    [Fact]
    public void SplashShowsAnAdOnlyAfterTheFirstStart()
    {
        App.Start();
        Assert.Null(App.Find("Splash"));
        Assert.NotNull(App.Find("Menu"));
        Assert.DoesNotContain("DISPLAYEDINTER", App.Output.ToString());

        // Passing the first run's data folder makes this a second start of the same install, and
        // only now does DISPLAYEDINTER appear in the output.
        App.Start(App.Data);
        Assert.Contains("DISPLAYEDINTER", App.Output.ToString());
        Assert.Null(App.Find("Splash"));
        Assert.NotNull(App.Find("Menu"));
    }

    [Fact]
    public void RescueVideoRevivesOncePerGame()
    {
        App.StartGame(App.Stuck, 30, 5, 30, 30, 30);
        App.Do("wait 2");
        Assert.NotNull(App.Find("_btnWatch"));
        App.Do("tap HelpMe WatchFreeVideo");
        Assert.Null(App.Find("HelpMe"));
        // The stuck board holds 90 filled cells; after the video revive 45 remain, and the 5 gems
        // are left untouched.
        Assert.Equal(45, App.Board.Split('#').Length - 1);
        Assert.Equal(5, App.Gems);
        App.Do("key X");
        Assert.NotNull(App.Find("HelpMe"));
        Assert.Null(App.Find("_btnWatch"));
    }

    [Fact]
    public void MoreGemsVideoGives20AndStartsAGame()
    {
        App.Start();
        App.Do("tap Menu MainMenuButton 0", "tap MoreGems BtnClick 0", "wait 0.1");
        Assert.Equal(20, App.Gems);
        Assert.True(GameController.instance != null);
    }

    [Fact]
    public void ShopVideoGives20()
    {
        App.Start();
        App.Do("tap Menu MainMenuButton 4", "tap Shop WatchVideo");
        Assert.Equal("20", App.Text("_txtDiamond"));
        Assert.Equal(20, App.Gems);
    }

    [Fact]
    public void GameOverSharesAndRates()
    {
        App.StartGame(App.Stuck, 30, 5, 30, 30, 30);
        App.Do("wait 2", "tap HelpMe HomeButton", "wait 2", "tap GameOver ShareMe", "tap GameOver VoteMe");
        string output = App.Output.ToString();
        Assert.Contains("[Application] screenshot " + App.Data + "/share.png", output);
        Assert.Contains("[Share] Puzzle  | Block Legend | https://play.google.com/store/apps/details?id=com.example.blockpuzzle | " + App.Data + "/share.png", output);
        Assert.Contains("[Application] open market://details?id=com.example.blockpuzzle", output);
    }
}
