// Stand-in for the Steamworks.NET leaderboards: leaderboards held in memory, which the host fills as the game's server would, and call results that complete when the callbacks run.
// The members marked "Host only" are for the host program and tests; the game's scripts never call them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Steamworks
{
    public struct SteamAPICall_t
    {
        public ulong m_SteamAPICall;
    }

    public struct SteamLeaderboard_t
    {
        public ulong m_SteamLeaderboard;
    }

    public struct SteamLeaderboardEntries_t
    {
        public ulong m_SteamLeaderboardEntries;
    }

    public enum ELeaderboardDataRequest
    {
        k_ELeaderboardDataRequestGlobal,
        k_ELeaderboardDataRequestGlobalAroundUser,
        k_ELeaderboardDataRequestFriends,
        k_ELeaderboardDataRequestUsers
    }

    public struct LeaderboardFindResult_t
    {
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public byte m_bLeaderboardFound;
    }

    public struct LeaderboardScoresDownloaded_t
    {
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries;
        public int m_cEntryCount;
    }

    public struct LeaderboardEntry_t
    {
        public CSteamID m_steamIDUser;
        public int m_nGlobalRank;
        public int m_nScore;
        public int m_cDetails;
    }

    /// <summary>A call's result; its handler runs when the callbacks run after the call is made.</summary>
    public sealed class CallResult<T>
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        private APIDispatchDelegate func;
        private ulong awaited;

        public CallResult(APIDispatchDelegate func = null) => this.func = func;

        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            if (func != null) this.func = func;
            awaited = hAPICall.m_SteamAPICall;
            SteamAPI.Completions.Add((hAPICall.m_SteamAPICall, result =>
            {
                // The failure flag is always false here, while the real CallResult passes true
                // when the call failed on an I/O error.
                if (awaited == hAPICall.m_SteamAPICall) this.func?.Invoke((T)result, false);
            }));
        }
    }

    public static class SteamUserStats
    {
        internal class Board
        {
            public string Name;
            public List<(ulong user, int score, int[] details)> Entries = new List<(ulong, int, int[])>();
        }

        private static readonly List<Board> boards = new List<Board>();
        private static readonly List<List<LeaderboardEntry_t>> downloads = new List<List<LeaderboardEntry_t>>();
        private static readonly List<List<int[]>> downloadedDetails = new List<List<int[]>>();

        /// <summary>Host only: sets a leaderboard's entries, as the game's server posts them; ranks follow the scores, highest first.</summary>
        public static void SetLeaderboard(string name, params (ulong user, int score, int[] details)[] entries)
        {
            Board board = boards.FirstOrDefault(b => b.Name == name);
            if (board == null) boards.Add(board = new Board { Name = name });
            // Ranks here always go from the highest score down, while a Steam leaderboard can also
            // be set to sort ascending.
            board.Entries = entries.OrderByDescending(e => e.score).ToList();
        }

        internal static void Reset()
        {
            boards.Clear();
            downloads.Clear();
            downloadedDetails.Clear();
        }

        public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
        {
            int index = boards.FindIndex(b => b.Name == pchLeaderboardName);
            return SteamAPI.Call(new LeaderboardFindResult_t
            {
                m_hSteamLeaderboard = new SteamLeaderboard_t { m_SteamLeaderboard = (ulong)(index + 1) },
                m_bLeaderboardFound = (byte)(index >= 0 ? 1 : 0)
            });
        }

        /// <summary>Global ranks nRangeStart to nRangeEnd, counted from 1.</summary>
        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd) =>
            Download(hSteamLeaderboard, (entry, rank) => rank >= nRangeStart && rank <= nRangeEnd);

        /// <summary>
        /// The data-request type passed to DownloadLeaderboardEntries is ignored here, and its
        /// range is always read as global ranks, while Steam reads the range as offsets from the
        /// user for GlobalAroundUser and ignores it for Friends.
        /// </summary>
        public static SteamAPICall_t DownloadLeaderboardEntriesForUsers(SteamLeaderboard_t hSteamLeaderboard, CSteamID[] prgUsers, int cUsers) =>
            Download(hSteamLeaderboard, (entry, rank) => prgUsers.Take(cUsers).Any(u => u.m_SteamID == entry.user));

        private static SteamAPICall_t Download(SteamLeaderboard_t handle, Func<(ulong user, int score, int[] details), int, bool> keep)
        {
            Board board = boards[(int)handle.m_SteamLeaderboard - 1];
            var picked = board.Entries.Select((e, i) => (e, rank: i + 1)).Where(x => keep(x.e, x.rank)).ToList();
            downloads.Add(picked.Select(x => new LeaderboardEntry_t
            {
                m_steamIDUser = new CSteamID(x.e.user),
                m_nGlobalRank = x.rank,
                m_nScore = x.e.score,
                m_cDetails = x.e.details?.Length ?? 0
            }).ToList());
            downloadedDetails.Add(picked.Select(x => x.e.details ?? new int[0]).ToList());
            return SteamAPI.Call(new LeaderboardScoresDownloaded_t
            {
                m_hSteamLeaderboard = handle,
                m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t { m_SteamLeaderboardEntries = (ulong)downloads.Count },
                m_cEntryCount = picked.Count
            });
        }

        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
        {
            int download = (int)hSteamLeaderboardEntries.m_SteamLeaderboardEntries - 1;
            pLeaderboardEntry = default;
            if (download < 0 || download >= downloads.Count || index < 0 || index >= downloads[download].Count) return false;
            pLeaderboardEntry = downloads[download][index];
            int[] details = downloadedDetails[download][index];
            Array.Copy(details, pDetails, Math.Min(Math.Min(details.Length, cDetailsMax), pDetails.Length));
            return true;
        }
    }
}
