/*
 * Fills one leaderboard row. PrepareInfo turns a Steam entry and its detail ints into a
 * LeaderboardCellInfo. A SetUp overload then writes rank, points and background at once, with a
 * placeholder name and default icon, and starts LoadPlayerData to fetch the real name and icon
 * from DuelServerComs. The local player's row is tinted. When the server points exceed the listed
 * points, the gain is shown as a colored suffix, which UpdatePoints refreshes on later point
 * updates.
 */
using System.Collections;
using System.Collections.Generic;
using Lean.Localization;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardCell : MonoBehaviour {
    [SerializeField] private Color playerColor = Color.green;
    [SerializeField] private RawImage playerIcon;
    [SerializeField] private TMP_Text playerName;
    [SerializeField] private TMP_Text playerPoints;
    [SerializeField] private TMP_Text playerRank;
    [SerializeField] private Image playerBackground;
    [SerializeField] private Texture kingFaceTexture;
    [SerializeField] private Sprite backgroundPlayer;
    [SerializeField] private Sprite backgroundEnemy;

    public int ActiveWins;
    public int PassiveWins;
    public int TotalWins => ActiveWins + PassiveWins;
    
    private string steamID;
    private Coroutine nameIconCoroutine;
    /// <summary>
    /// Empty means no override, so the fetched Steam name is shown.
    /// </summary>
    private string overrideNick = "";
    /// <summary>
    /// Points the row was set up with; UpdatePoints compares against and prints this value.
    /// </summary>
    private long savedPoints;
    private Texture overrideIcon;

    private void OnEnable() {
        DuelServerComs.OnPointsUpdate += UpdatePoints;
    }

    private void OnDisable() {
        DuelServerComs.OnPointsUpdate -= UpdatePoints;
    }

    public static LeaderboardCellInfo PrepareInfo(LeaderboardEntry_t data, int[] detailsArray) {
        var cellDetailInfo = new LeaderboardCellDetailInfo(data.m_cDetails, detailsArray);

        return new LeaderboardCellInfo {
            SteamID = data.m_steamIDUser.ToString(),
            Points = cellDetailInfo.OverrideScore > 0 ? cellDetailInfo.OverrideScore : data.m_nScore,
            Rank = data.m_nGlobalRank,
            OverrideNick = cellDetailInfo.OverrideNick,
            OverrideIcon = cellDetailInfo.OverrideIcon,
            ActiveWins = cellDetailInfo.ActiveWins,
            PassiveWins = cellDetailInfo.PassiveWins,
        };
    }

    public void SetUp(LeaderboardCellInfo cellInfo) {
        steamID = cellInfo.SteamID;

        var isPlayer = SteamUser.GetSteamID().ToString() == steamID;
        var color = isPlayer ? playerColor : Color.white;

        SetIcon(kingFaceTexture);

        playerName.text = "Loading...";
        playerName.color = color;

        savedPoints = cellInfo.Points;
        overrideIcon = cellInfo.OverrideIcon;
        overrideNick = cellInfo.OverrideNick;

        ActiveWins = cellInfo.ActiveWins;
        PassiveWins = cellInfo.PassiveWins;

        // The Unity null check lets a cell without a background, points or rank field skip that
        // part.
        if (playerBackground) playerBackground.sprite = isPlayer ? backgroundPlayer : backgroundEnemy;

        if (playerPoints) {
            string text = cellInfo.Points.ToString();
            // For the local player only: listed 100 with RankingPointsServer 130 shows "100 +30",
            // the suffix in playerColor.
            if (steamID == SteamUser.GetSteamID().ToString() && DuelServerComs.RankingPointsServer > cellInfo.Points) {
                text = $"{cellInfo.Points} {new ColoredText($"+{DuelServerComs.RankingPointsServer - cellInfo.Points}", playerColor)}";
            }
            playerPoints.text = text;
            playerPoints.color = Color.white;
        }

        if (playerRank) {
            playerRank.color = color;
            // A rank of zero or below shows a dash.
            playerRank.text = cellInfo.Rank > 0 ? cellInfo.Rank.ToString() : "-";
        }

        // Stopping the earlier fetch keeps a reused cell from getting the previous player's name
        // or icon late.
        if (nameIconCoroutine != null) StopCoroutine(nameIconCoroutine);
        nameIconCoroutine = StartCoroutine(LoadPlayerData());
    }

    public void SetUp(LeaderboardEntry_t data, int[] detailsArray) {
        var cellDetailInfo = new LeaderboardCellDetailInfo(data.m_cDetails, detailsArray);

        overrideNick = cellDetailInfo.OverrideNick;
        overrideIcon = cellDetailInfo.OverrideIcon;
        ActiveWins = cellDetailInfo.ActiveWins;
        PassiveWins = cellDetailInfo.PassiveWins;

        var score = cellDetailInfo.OverrideScore > 0 ? cellDetailInfo.OverrideScore : data.m_nScore;
        // The string overload leaves the override nick, icon and win counts alone, so the values
        // set just above are the ones it uses.
        SetUp(data.m_steamIDUser.ToString(), score, data.m_nGlobalRank);
    }

    public void SetUp(string steamID, long points, int rank) {
        this.steamID = steamID;

        var isPlayer = SteamUser.GetSteamID().ToString() == steamID;
        var color = isPlayer ? playerColor : Color.white;

        SetIcon(kingFaceTexture);

        playerName.text = "Loading...";
        playerName.color = color;

        savedPoints = points;

        if (playerBackground) playerBackground.sprite = isPlayer ? backgroundPlayer : backgroundEnemy;

        if (playerPoints) {
            string text = points.ToString();
            if (steamID == SteamUser.GetSteamID().ToString() && DuelServerComs.RankingPointsServer > points) {
                text = $"{points} {new ColoredText($"+{DuelServerComs.RankingPointsServer - points}", playerColor)}";
            }
            playerPoints.text = text;
            playerPoints.color = Color.white;
        }

        if (playerRank) {
            playerRank.color = color;
            playerRank.text = rank > 0 ? rank.ToString() : "-";
        }

        if (nameIconCoroutine != null) StopCoroutine(nameIconCoroutine);
        nameIconCoroutine = StartCoroutine(LoadPlayerData());
    }

    private IEnumerator LoadPlayerData() {
        // Waits for FetchPlayerData to finish before reading the cached name and icon.
        yield return DuelServerComs.Instance.FetchPlayerData(steamID);

        Texture2D icon = null;
        string name = null;
        bool loadedBigImage = false;

        // Without data the row keeps "Loading..." and the default icon.
        if (!DuelServerComs.Instance.TryGetPlayerData(steamID, out name, out icon, out loadedBigImage)) yield break;

        playerName.text = overrideNick == "" ? name : overrideNick;
        if (icon != null) SetIcon(icon);

        // Keeps polling every 0.2 s for a new icon until the data reports loadedBigImage.
        while (!loadedBigImage) {
            yield return new WaitForSeconds(0.2f);
            if (!DuelServerComs.Instance.TryGetPlayerData(steamID, out name, out icon, out loadedBigImage)) yield break;
            if (icon) SetIcon(icon);
        }
    }

    private void SetIcon(Texture playerIconData) {
        // A set override icon always beats the fetched or default one.
        playerIcon.texture = overrideIcon == null ? playerIconData : overrideIcon;
    }

    private void UpdatePoints(int newPoints) {
        // Only the local player's row reacts, and only when the new total is above the listed
        // points.
        if (steamID != SteamUser.GetSteamID().ToString()) return;
        if (newPoints <= savedPoints) return;
        if (playerPoints) {
            // The gain is taken from RankingPointsServer minus savedPoints, not from newPoints.
            playerPoints.text = $"{savedPoints} {new ColoredText($"+{DuelServerComs.RankingPointsServer - savedPoints}", playerColor)}";
        }
    }
}
