/*
 * Plays saved games through drag commands. A drag off the board sends the block back, placed cells
 * score, and full lines clear with a bonus. A stuck board opens the rescue panel, whose gem revive
 * costs 10 and then 20. The replay, home and save-and-exit paths reset or restore the game.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
    [Fact]
    public void BlocksArePlacedOrGoBackAndNewSetsAreDealt()
    {
        App.StartGame(null, 0, 5);
        BlockScript first = GenerateTemplateBlocks.blocksInBottoms[0];
        App.Do("drag 0 1000 1000");
        // Dropped at 1000,1000, far off the board, the block goes back to its slot at -220,-350.
        Assert.Equal(new Vector3(-220, -350, 0), first.transform.localPosition);
        Assert.Equal(0, GameController._myScore);

        for (int slot = 0; slot < 3; slot++)
        {
            App.Drop(slot, App.FirstFit(slot));
            // On a board that starts empty the score after each drop equals the filled cells, one
            // point per placed cell.
            Assert.Equal(App.Board.Count(c => c == '#'), GameController._myScore);
        }
        Assert.All(GenerateTemplateBlocks.blocksInBottoms, b => Assert.NotNull(b));
        // Using all three slots deals a new set, so slot 0 holds a different block.
        Assert.NotSame(first, GenerateTemplateBlocks.blocksInBottoms[0]);
        Assert.Equal(GameController._myScore.ToString(), App.Text("_txtYOUR"));
    }

    [Fact]
    public void FullLinesClearWithTheirBonus()
    {
        // Row 2 has cells 20 to 27 filled; block 2 at index 28 fills 28 and 29, so the score
        // becomes 40, plus 2 for the cells, plus 20 for one line, and the board empties.
        App.StartGame(new string('.', 20) + "########.." + new string('.', 70), 40, 5, 2, 2, 2);
        App.Drop(0, 28);
        App.Do("wait 0.5");
        Assert.Equal(40 + 2 + 20, GameController._myScore);
        Assert.Equal(new string('.', 100), App.Board);

        string column = "........#.";
        App.StartGame(string.Concat(Enumerable.Repeat(column, 7)) + "########.#" + ".........." + column, 0, 5, 1, 1, 1);
        // Column 8 is filled on rows 0 to 6 and 9, and row 7 lacks only index 78; block 1 there
        // fills 78 and 88, completing row 7 and column 8 at once, so two lines give 50 on top of 2
        // cells.
        App.Drop(0, 78);
        App.Do("wait 0.5");
        Assert.Equal(2 + 50, GameController._myScore);
        Assert.Equal(new string('.', 100), App.Board);
        Assert.Equal("52", App.Text("_txtBEST"));
    }

    [Fact]
    public void StuckOpensRescueAndGemRevivesCost10Then20()
    {
        App.StartGame(App.Stuck, 30, 35, 30, 30, 30);
        Assert.Null(App.Find("HelpMe"));
        App.Do("wait 2");
        Assert.NotNull(App.Find("HelpMe"));
        Assert.Equal("10", App.Text("_myDiamondNeed"));
        App.Do("tap HelpMe DiamondSaveMeButton");
        // 35 gems pay 10, leaving 25, and the revive leaves 45 of the 90 filled cells.
        Assert.Equal(25, App.Gems);
        Assert.Null(App.Find("HelpMe"));
        Assert.Equal(45, App.Board.Count(c => c == '#'));

        App.Do("key X");
        // The second revive in the same game costs 20, taking 25 gems to 5.
        Assert.Equal("20", App.Text("_myDiamondNeed"));
        App.Do("tap HelpMe DiamondSaveMeButton");
        Assert.Equal(5, App.Gems);
        App.Do("key X", "tap HelpMe DiamondSaveMeButton");
        Assert.Equal(5, App.Gems);
        // With 5 gems against a cost of 20, the revive is refused and the shop opens instead.
        Assert.NotNull(App.Find("Shop"));
    }

    [Fact]
    public void RescueReplayStartsANewGame()
    {
        App.StartGame(App.Stuck, 30, 5, 30, 30, 30);
        App.Do("wait 2", "tap HelpMe ReplayButton", "wait 0.5");
        Assert.Null(App.Find("HelpMe"));
        Assert.Equal(new string('.', 100), App.Board);
        Assert.Equal(0, GameController._myScore);
        Assert.All(GenerateTemplateBlocks.blocksInBottoms, b => Assert.NotNull(b));
    }

    [Fact]
    public void RescueHomeEndsTheGameAndPlayAgainResets()
    {
        App.StartGame(App.Stuck, 30, 5, 30, 30, 30);
        App.Do("wait 2", "tap HelpMe HomeButton", "wait 0.9");
        Assert.NotNull(App.Find("Loading"));
        App.Do("wait 0.2");
        Assert.Null(App.Find("Loading"));
        Assert.Null(App.Find("HelpMe"));
        Assert.Contains("HIDDENINTER", App.Output.ToString());
        App.Do("wait 1");
        Assert.Equal("30", App.Text("_txtScore"));
        Assert.Equal("30", App.Text("_txtBest"));
        Assert.Equal(new string('.', 100), App.Board);

        App.Do("tap GameOver PlayAgain", "wait 0.5");
        Assert.Null(App.Find("GameOver"));
        Assert.Equal(0, GameController._myScore);
        Assert.All(GenerateTemplateBlocks.blocksInBottoms, b => Assert.NotNull(b));
    }

    [Fact]
    public void InGameSettingsResumeReplayAndSaveAndExit()
    {
        App.StartGame(null, 0, 5);
        App.Do("tap Game BtnSetting", "toggle _btnMusic", "tap GameSettings BtnMusic");
        Assert.Equal(0, PlayerPrefs.GetInt("MyMusic", 1));
        App.Do("tap GameSettings Resume", "wait 0.9");
        // Resume keeps the panel until past 0.9 seconds; by 1.1 the interstitial has been shown
        // and the panel is closed.
        Assert.NotNull(App.Find("GameSettings"));
        App.Do("wait 0.2");
        Assert.Contains("DISPLAYEDINTER", App.Output.ToString());
        Assert.Null(App.Find("GameSettings"));
        Assert.Null(App.Find("Loading"));

        App.Do("tap Game BtnReplay");
        Assert.NotNull(App.Find("Ask"));
        App.Do("tap Ask CancelBtnClicked");
        App.Drop(0, App.FirstFit(0));
        App.Do("tap Game BtnReplay", "tap Ask OKBtnClicked", "wait 0.5");
        Assert.Equal(0, GameController._myScore);

        App.Drop(1, App.FirstFit(1));
        string board = App.Board;
        int score = GameController._myScore;
        // Slot 1 was used, so its expected id is 0, matching the null that the restored set
        // reports.
        int[] slots = { GenerateTemplateBlocks.blocksInBottoms[0].idBlock, 0, GenerateTemplateBlocks.blocksInBottoms[2].idBlock };
        App.Do("tap Game BtnSetting", "tap GameSettings SaveGame", "wait 0.1");
        Assert.True(GameController.instance == null);
        Assert.NotNull(App.Find("Menu"));

        App.Start(App.Data);
        App.Do("key Escape", "key Escape", "tap Menu MainMenuButton 0", "wait 0.5");
        Assert.Equal(board, App.Board);
        Assert.Equal(score, GameController._myScore);
        Assert.Equal(slots, GenerateTemplateBlocks.blocksInBottoms.Select(b => b == null ? 0 : b.idBlock));
    }
}
