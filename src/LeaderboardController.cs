using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Steamworks;
using UnityEngine;

public class LeaderboardController : MonoBehaviour {
    [SerializeField] private List<LeaderboardCell> cells = new List<LeaderboardCell>();
    [SerializeField] private LeaderboardType leaderboardType = LeaderboardType.Current;

    [SerializeField] private LeaderboardCell playerSoloCell;

    private CallResult<LeaderboardFindResult_t> m_findResult = new CallResult<LeaderboardFindResult_t>(null);
    private CallResult<LeaderboardScoresDownloaded_t> m_downloadResult = new CallResult<LeaderboardScoresDownloaded_t>(null);
    private CallResult<LeaderboardScoresDownloaded_t> m_userDownloadResult = new CallResult<LeaderboardScoresDownloaded_t>(null);

    private IEnumerator Start() {
        while (true) {
#if !DISABLESTEAMWORKS
            var findCall = SteamUserStats.FindLeaderboard(GetLeaderboardName(leaderboardType));
            m_findResult.Set(findCall, LeaderboardFindCallbackHandler);
#endif
            yield return new WaitForSeconds(60f);
        }
    }

    [ContextMenu("ForceReload")]
    private void ForceReload() {
#if !DISABLESTEAMWORKS
        var findCall = SteamUserStats.FindLeaderboard(GetLeaderboardName(leaderboardType));
        m_findResult.Set(findCall, LeaderboardFindCallbackHandler);
#endif
    }

    private void LeaderboardFindCallbackHandler(LeaderboardFindResult_t pCallback, bool failure) {
        if (failure || pCallback.m_bLeaderboardFound == 0) {
            print("Leaderboard not found");
            return;
        }

        var hSteamLeaderboard = pCallback.m_hSteamLeaderboard;

#if !DISABLESTEAMWORKS
        var downloadCall = SteamUserStats.DownloadLeaderboardEntries(hSteamLeaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 1, 10);
        m_downloadResult.Set(downloadCall, LeaderboardDownloadCallbackHandler);

        if (leaderboardType != LeaderboardType.Current) return;
        var users = new CSteamID[] { SteamUser.GetSteamID() };
        var userDownloadCall = SteamUserStats.DownloadLeaderboardEntriesForUsers(hSteamLeaderboard, users, 1);
        m_userDownloadResult.Set(userDownloadCall, LeaderboardUserDownloadCallbackHandler);
#endif
    }


    private void LeaderboardDownloadCallbackHandler(LeaderboardScoresDownloaded_t pCallback, bool failure) {
        if (failure) {
            print("Failed to download leaderboard");
            return;
        }

        int detailsCap = 40;
        List<LeaderboardCellInfo> cellInfos = new List<LeaderboardCellInfo>();

#if !DISABLESTEAMWORKS
        for (var idx = 0; idx < pCallback.m_cEntryCount; idx++) {
            int[] detailsArray = new int[detailsCap];
            SteamUserStats.GetDownloadedLeaderboardEntry(pCallback.m_hSteamLeaderboardEntries, idx, out var entry, detailsArray, detailsCap);
            cellInfos.Add(LeaderboardCell.PrepareInfo(entry, detailsArray));
        }
#endif

        cellInfos = cellInfos.OrderByDescending(x => x.Points).ToList();

        for (var i = 0; i < cells.Count; i++) {
            if (i >= cellInfos.Count) {
                cells[i].gameObject.SetActive(false);
            } else {
                cellInfos[i].Rank = i + 1;
                cells[i].gameObject.SetActive(true);
                cells[i].SetUp(cellInfos[i]);
            }
        }
    }


    private void LeaderboardUserDownloadCallbackHandler(LeaderboardScoresDownloaded_t pCallback, bool failure) {
        if (failure) {
            print("Failed to download user");
            return;
        }

        if (pCallback.m_cEntryCount <= 0) {
            if (DuelServerComs.RankingPointsServer <= 0) {
                playerSoloCell.gameObject.SetActive(false);
            } else {
                playerSoloCell.gameObject.SetActive(true);
                playerSoloCell.SetUp(SteamUser.GetSteamID().ToString(), 0, -1);
            }
            return;
        }

        int detailsCap = 40;
        int[] detailsArray = new int[detailsCap];
        SteamUserStats.GetDownloadedLeaderboardEntry(pCallback.m_hSteamLeaderboardEntries, 0, out var entry, detailsArray, detailsCap);

        if (entry.m_nGlobalRank <= cells.Count) {
            playerSoloCell.gameObject.SetActive(false);
            return;
        }

        playerSoloCell.gameObject.SetActive(true);
        playerSoloCell.SetUp(entry, detailsArray);
    }


    private string GetLeaderboardName(LeaderboardType type) {
        return type switch {
            LeaderboardType.Current => "currentLeaderboard",
            LeaderboardType.Weekly => "weeklyLeaderboard",
            _ => throw new System.NotImplementedException(),
        };
    }
}
