/*
 * Drives the friend-gift rows over a requests file that FB_REQUESTS points at. Each row shows its
 * sender, message and age. Collecting a sent gift adds 20 gems. Answering an ask sends a SendLife
 * request back to its sender and removes the row, and accept-all handles what is left.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class FriendGiftTests
{
    /// <summary>
    /// Two AskLife requests and one SendLife, all three hours old, with 5 gems; the file is written
    /// in the before hook so it sits in the new data folder before the game starts, then CommonBtn
    /// 3 brings up the rows.
    /// </summary>
    static void StartWithThreeRequests()
    {
        App.Start(null, () =>
        {
            // UTC time with a literal +0000 offset, three hours back, so the age text reads 3
            // hours ago.
            string time = DateTime.UtcNow.AddHours(-3).ToString("yyyy-MM-dd'T'HH:mm:ss'+0000'");
            string file = Path.Combine(App.Data, "requests.json");
            File.WriteAllText(file, "{\"data\":["
                + "{\"id\":\"r1\",\"from\":{\"id\":\"11\",\"name\":\"Ann\"},\"message\":\"gift?\",\"data\":\"AskLife\",\"created_time\":\"" + time + "\"},"
                + "{\"id\":\"r2\",\"from\":{\"id\":\"12\",\"name\":\"Bob\"},\"message\":\"gift?\",\"data\":\"AskLife\",\"created_time\":\"" + time + "\"},"
                + "{\"id\":\"r3\",\"from\":{\"id\":\"13\",\"name\":\"Cat\"},\"message\":\"a gift\",\"data\":\"SendLife\",\"created_time\":\"" + time + "\"}]}");
            Environment.SetEnvironmentVariable("FB_REQUESTS", file);
            PlayerPrefs.SetInt("DIAMOND", 5);
        });
        App.Do("tap Treasure CommonBtn 3");
    }

    [Fact]
    public void WaitingRequestsAreListed()
    {
        StartWithThreeRequests();
        Assert.Equal("Ann", App.Text("_myName#0"));
        Assert.Equal("Bob", App.Text("_myName#1"));
        Assert.Equal("Cat", App.Text("_myName#2"));
        Assert.Equal("Ask you for a gift", App.Text("_myMessage#1"));
        Assert.Equal("Send a gift for you", App.Text("_myMessage#3"));
        Assert.Equal("3 hours ago", App.Text("_myTime#2"));

        App.Do("tap Menu MainMenuButton 0", "tap Game BtnSetting", "tap GameSettings SaveGame", "wait 0.1");
        Assert.NotNull(App.Find("FriendTab"));
        Assert.Equal("Cat", App.Text("_myName#2"));
    }

    [Fact]
    public void GiftsAreCollectedAndAnswered()
    {
        StartWithThreeRequests();
        App.Do("tap ItemFriendGift#2 ReplyRequest 1");
        // Row 2 is Cat's SendLife: 5 gems plus 20 gives 25.
        Assert.Equal(25, App.Gems);
        Assert.Equal("You got 20 gems !", App.Text("_myText"));
        Assert.Null(App.Find("ItemFriendGift#2"));

        App.Do("tap ItemFriendGift#0 ReplyRequest 1");
        Assert.Contains("request sent: Send a gift | Here is a gift for you ! | SendLife | to 11", App.Output.ToString());
        // Answering Ann's ask removes her row, so Bob moves up to row 0 and only two rows remain.
        Assert.Equal("Bob", App.Text("_myName#0"));
        Assert.Null(App.Find("ItemFriendGift#1"));

        App.Do("key T", "tap FriendTab BtnAceptAll");
        Assert.Null(App.Find("ItemFriendGift"));
        // 25 plus another 20 gives 45 once accept-all has run and no rows remain.
        Assert.Equal(45, App.Gems);
    }

    [Fact]
    public void RowsHiddenAfterAShorterListAreNotAnswered()
    {
        StartWithThreeRequests();
        App.Do("key Y", "tap ItemFriendGift#0 ReplyRequest 1");
        Assert.Null(App.Find("ItemFriendGift"));
        Assert.Equal(25, App.Gems);

        App.Do("key T", "key Y", "tap FriendTab BtnAceptAll");
        Assert.Null(App.Find("ItemFriendGift"));
        Assert.Equal(45, App.Gems);
        Assert.DoesNotContain("SendLife | to", App.Output.ToString());
    }

    [Fact]
    public void FriendButtonAsksFriendsOnceLoggedIn()
    {
        App.Start();
        App.Do("tap Treasure CommonBtn 2");
        Assert.Contains("request sent: Ask for a gift | Please send me a gift ! | AskLife | to friends picked in the dialog", App.Output.ToString());
    }
}
