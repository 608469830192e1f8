/*
 * Runs a local leaderboard server on a free loopback port for each test. Checks the top six rows
 * and the player's own rank with its ordinal suffix. Also checks that the higher of the local and
 * server best scores is kept on both sides.
 */
using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class LeaderBoardTests : IDisposable
{
    readonly LeaderboardServer _server = new LeaderboardServer();

    public LeaderBoardTests()
    {
        // Binding port 0 lets the system pick a free port, which is read back and released for the
        // server to take.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        _server.Start(port);
        App.Start(null, () =>
        {
            // A loopback address, as the WWW stub refuses any other host.
            Environment.SetEnvironmentVariable("LEADERBOARD_URL", "http://127.0.0.1:" + port + "/");
            PlayerPrefs.SetString("NameOfMe", "me");
            PlayerPrefs.SetInt("BEST_SCORE", 100);
        });
        App.Do("key Escape", "key Escape");
    }

    public void Dispose()
    {
        _server.Stop();
    }

    [Fact]
    public void ShowsTheTopSixAndTheOwnRank()
    {
        for (int i = 1; i <= 6; i++) _server.Submit("p" + i, 1000 - i);
        App.Do("tap Menu MainMenuButton 2");
        for (int i = 0; i < 6; i++)
        {
            Assert.Equal("p" + (i + 1), App.Text("_myName#" + i));
            // Score texts are offset by one, since _myScore#0 holds the player's own score.
            Assert.Equal((999 - i).ToString(), App.Text("_myScore#" + (i + 1)));
        }
        Assert.Equal("7th", App.Text("_myRank"));
        Assert.Equal("100", App.Text("_myScore#0"));
    }

    [Fact]
    public void OwnRankTakesItsSuffix()
    {
        int above = 0;
        // Each pass adds players above the local best of 100 until rank minus one are ahead; for
        // 21st, coming after 13th, it adds p13 to p20.
        foreach (string rank in new[] { "1st", "2nd", "3rd", "4th", "11th", "12th", "13th", "21st", "22nd", "23rd", "111th" })
        {
            while (above + 1 < int.Parse(rank.Substring(0, rank.Length - 2))) _server.Submit("p" + ++above, 1000 + above);
            App.Do("tap Menu MainMenuButton 2");
            Assert.Equal(rank, App.Text("_myRank"));
            App.Do("tap LeaderBoard BackBtn");
        }
    }

    [Fact]
    public void TheHigherBestWins()
    {
        _server.Submit("me", 500);
        App.Do("tap Menu MainMenuButton 2");
        Assert.Equal(500, PlayerPrefs.GetInt("BEST_SCORE"));
        Assert.Equal("500", App.Text("_myScore#0"));
        // The server keeps 500 for me when 50 is submitted, and returns the score as a string.
        Assert.Contains("\"name\":\"me\",\"score\":\"500\"", _server.Submit("me", 50));
    }
}
