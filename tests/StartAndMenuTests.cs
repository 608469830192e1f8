/*
 * Drives the app from launch through the main menu by replaying scripted taps, keys and waits,
 * then asserts on the resulting objects, saved preferences and console output. It covers the
 * splash closing into a menu that shows the saved gems, and the five-gem price of starting play.
 * It also checks that malformed commands are reported without stopping the run, that settings are
 * saved or discarded, and that Escape closes screens one at a time before quitting.
 */
using UnityEngine;
using Xunit;

public class StartAndMenuTests
{
    [Fact]
    public void SplashClosesIntoMenuShowingGems()
    {
        App.Start(null, () => PlayerPrefs.SetInt("DIAMOND", 35));
        Assert.Null(App.Find("Splash"));
        Assert.Equal("35", App.Text("_myDiamondtxt"));
    }

    [Fact]
    public void PlayNeedsFiveGems()
    {
        App.Start(null, () => PlayerPrefs.SetInt("DIAMOND", 4));
        // With 4 gems, Play opens the MoreGems screen instead of creating a game.
        App.Do("tap Menu MainMenuButton 0");
        Assert.NotNull(App.Find("MoreGems"));
        Assert.Null(GameController.instance);

        App.Start(null, () => PlayerPrefs.SetInt("DIAMOND", 5));
        App.Do("tap Menu MainMenuButton 0", "wait 0.1");
        Assert.NotNull(GameController.instance);
        Assert.Equal(3, GenerateTemplateBlocks.countTempBlocks);
    }

    [Fact]
    public void UnreadableCommandsPrintTheCommandsAndTheRunGoesOn()
    {
        App.Start(null, () => PlayerPrefs.SetInt("DIAMOND", 35));
        // Each of the four commands is malformed, so each should print one "commands: " message;
        // splitting on that marker yields one more piece than there are messages.
        App.Do("key Foo", "wait abc", "drag 5 0 0", "tap");
        Assert.Equal(4, App.Output.ToString().Split("commands: ").Length - 1);
        Assert.Contains("_myDiamondtxt: 35", Program.Show());
    }

    [Fact]
    public void SettingsSaveMusicAndName()
    {
        App.Start();
        // A name made only of spaces is stored as "guest", and SettingButton 1 saves and closes
        // the screen.
        App.Do("tap Menu MainMenuButton 1", "tap Menu SettingButton 2", "type NameField   ", "tap Menu SettingButton 1");
        Assert.Equal(0, PlayerPrefs.GetInt("MyMusic", 1));
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal("guest", PlayerPrefs.GetString("NameOfMe"));
        Assert.Null(App.Find("Settings"));

        // SettingButton 0 closes without saving, so the typed name is discarded and "guest" stays.
        App.Do("tap Menu MainMenuButton 1", "tap Menu SettingButton 2", "type NameField Ann", "tap Menu SettingButton 0");
        Assert.Equal("guest", PlayerPrefs.GetString("NameOfMe"));
        App.Do("tap Menu MainMenuButton 1", "type NameField Ann", "tap Menu SettingButton 1");
        Assert.Equal("Ann", PlayerPrefs.GetString("NameOfMe"));
    }

    [Fact]
    public void EscapeClosesTheOpenScreen()
    {
        App.Start();
        Assert.NotNull(App.Find("Treasure"));
        Assert.NotNull(App.Find("WheelPanel"));
        // Escape closes only the topmost screen: the wheel panel first, then the treasure, then
        // the leaderboard, and it quits only once the bare menu is left.
        App.Do("key Escape");
        Assert.Null(App.Find("WheelPanel"));
        Assert.NotNull(App.Find("Treasure"));
        App.Do("key Escape");
        Assert.Null(App.Find("Treasure"));
        App.Do("tap Menu MainMenuButton 2", "key Escape");
        Assert.Null(App.Find("LeaderBoard"));
        Assert.False(Player.quit);
        App.Do("key Escape");
        Assert.True(Player.quit);
    }
}
