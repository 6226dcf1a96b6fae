/*
 * Tests the leaderboard and player displays against entries set through SteamUserStats: row order,
 * the player's own row, packed entry details, the victories tooltip and the season label. It also
 * covers avatar and name overrides for an opponent. The helpers render each of 11 rows as
 * "rank:points", or "-" when hidden, so whole boards compare as string arrays.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LeaderboardTests : DuelWorld
{
    /// <summary>Entry details as the game's server packs them: the text's ASCII bytes, four to an int, low byte first.</summary>
    private static int[] Details(string text)
    {
        byte[] bytes = Encoding.ASCII.GetBytes(text);
        // Pads with zero bytes to a whole number of ints; "realScore=900" has 13 bytes, padded to
        // 16, giving four ints.
        Array.Resize(ref bytes, (bytes.Length + 3) / 4 * 4);
        return Enumerable.Range(0, bytes.Length / 4).Select(i => BitConverter.ToInt32(bytes, i * 4)).ToArray();
    }

    private static string Text(Component owner, string field) => ((TMP_Text)Engine.GetField(owner, field)).text;

    private static LeaderboardCell Row(LeaderboardController board, int index) =>
        index < 10 ? ((List<LeaderboardCell>)Engine.GetField(board, "cells"))[index] : (LeaderboardCell)Engine.GetField(board, "playerSoloCell");

    private static string[] Shown(LeaderboardController board) =>
        Enumerable.Range(0, 11).Select(i => Row(board, i)).Select(r => r.gameObject.activeSelf ? Text(r, "playerRank") + ":" + Text(r, "playerPoints") : "-").ToArray();

    private static void Reload(LeaderboardController board)
    {
        // ForceReload runs through its context menu entry, and then two steps are taken before the
        // rows are read.
        Engine.RunContextMenu(board, "ForceReload");
        Engine.Step(2);
    }

    [Fact]
    public void TheTopTenAreSortedByPointsAndThePlayersRowShowsOnlyBelowThem()
    {
        Online();
        var entries = Enumerable.Range(1, 12).Select(i => ((ulong)i, i * 10, i == 3 ? Details("realScore=900") : null));
        SteamUserStats.SetLeaderboard("currentLeaderboard", entries.Append((Me, 25, null)).ToArray());
        var board = Content.Leaderboard();
        Engine.Step(2);
        // Entry 3 is shown with 900 and ranks first, ahead of 120. Me, with 25, ends eleventh and
        // appears only in the player row.
        Assert.Equal(new[] { "1:900", "2:120", "3:110", "4:100", "5:90", "6:80", "7:70", "8:60", "9:50", "10:40", "11:25" }, Shown(board));

        SteamUserStats.SetLeaderboard("currentLeaderboard", (1, 50, null), (Me, 40, null));
        Reload(board);
        // With Me inside the top ten, the player row is hidden along with the unused cells.
        Assert.Equal(new[] { "1:50", "2:40" }.Concat(Enumerable.Repeat("-", 9)), Shown(board));

        DuelServerComs.RankingPointsServer = 30;
        SteamUserStats.SetLeaderboard("currentLeaderboard", (1, 50, null));
        Reload(board);
        // Without a Me entry, the player row shows no rank, 0 points and the server's 30 ranking
        // points in green.
        Assert.Equal("-:0 <color=#00FF00>+30</color>", Shown(board)[10]);

        var shown = Shown(board);
        var log = new StringWriter();
        var console = Console.Out;
        // Console output is captured and restored before the check, so the missing weekly board's
        // message can be found. The rows are expected to stay as they were.
        Console.SetOut(log);
        board.SetField("leaderboardType", LeaderboardType.Weekly);
        Reload(board);
        Console.SetOut(console);
        Assert.Contains("Leaderboard not found", log.ToString());
        Assert.Equal(shown, Shown(board));
    }

    [Fact]
    public void ARowDecodesItsDetailsAndItsVictoriesShowTheTotalWithATooltip()
    {
        Online();
        Content.Tooltips();
        var mage = HeroDataManager.Instance.GetHeroByIndex(3);
        mage.Icon = new Texture2D(1, 1);
        SteamAPI.AddUser(900, "Rival", 1, 1, new byte[4]);
        // nick and icon of 3 are expected to resolve to the hero at index 3, giving "Mage" and its
        // icon, and score replaces the 70 points.
        SteamUserStats.SetLeaderboard("currentLeaderboard", (900, 70, Details("nick=3@icon=3@score=500@aWins=4@pWins=2")));
        var board = Content.Leaderboard();
        var row = Row(board, 0);
        Engine.Step(3);

        Assert.Equal(("Mage", "500"), (Text(row, "playerName"), Text(row, "playerPoints")));
        Assert.Same(mage.Icon, ((RawImage)Engine.GetField(row, "playerIcon")).texture);
        var victories = row.GetComponentInChildren<LeaderboardCellVictories>();
        // The display shows the sum of aWins and pWins, 4 + 2 = 6, and the tooltip lists both.
        Assert.Equal("6", Text(victories, "textDisplay"));
        victories.ShowTooltip();
        Assert.Equal(new[] { "Active wins: 4\nPassive wins: 2" }, TooltipTests.Shown());

        SteamUserStats.SetLeaderboard("currentLeaderboard", (900, 70, Details("aWins=1@pWins=0")));
        Reload(board);
        Assert.Equal("1", Text(victories, "textDisplay"));
    }

    [Fact]
    public void TheSeasonAndBothPlayersAreShownWithTheOpponentsOverride()
    {
        var season = Probe.Make<LeaderboardSeason>(("text", new GameObject("Season").AddComponent<TextMeshProUGUI>()));
        Engine.Step();
        Assert.Equal("Season 0 ranking", Text(season, "text"));
        SteamAPI.AddUser(Me, "Me", 1, 1, new byte[] { 255, 0, 0, 255 });
        SteamAPI.AddUser(900, "Rival", 1, 1, new byte[] { 0, 0, 255, 255 });
        SignedIn();
        // Before sign-in the label reads season 0, and after SignedIn it reads season 1.
        Assert.Equal("Season 1 ranking", Text(season, "text"));

        var mage = HeroDataManager.Instance.GetHeroByID("mage");
        mage.Icon = new Texture2D(1, 1);
        var player = Content.PlayerDisplay(false);
        var opponent = Content.PlayerDisplay(true);
        Engine.Step(2);
        Assert.Equal(("Me", "King"), (Text(player, "playerName"), Text(opponent, "playerName")));
        var avatar = (RawImage)Engine.GetField(player, "playerIcon");
        Assert.Equal(Color.red, ((Texture2D)avatar.texture).GetPixel(0, 0));

        SteamAPI.AddUser(Me, "Me", 1, 1, new byte[] { 0, 255, 0, 255 });
        SteamUserStats.SetLeaderboard("currentLeaderboard", (900, 10, Details("nick=3@icon=3")));
        // Loading an enemy party with playerId 900 makes the opponent display use that player's
        // details, so it shows "Mage" and its icon instead of "King".
        DuelPartyData.Instance.LoadEnemyParty(new JObject { { "playerId", "900" } }, 1);
        var medium = avatar.texture;
        Assert.Equal(Color.green, ((Texture2D)medium).GetPixel(0, 0));
        // Me's new avatar shows at once; after 15 steps a different texture object takes its place
        // with the same colour.
        Engine.Step(15);
        Assert.NotSame(medium, avatar.texture);
        Assert.Equal(Color.green, ((Texture2D)avatar.texture).GetPixel(0, 0));
        Assert.Equal("Mage", Text(opponent, "playerName"));
        Assert.Same(mage.Icon, ((RawImage)Engine.GetField(opponent, "playerIcon")).texture);
        Assert.Empty(Engine.Exceptions);
    }
}
