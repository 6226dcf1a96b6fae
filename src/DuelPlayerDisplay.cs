/*
 * Shows a name and icon for either the local player or the opponent, reloading whenever
 * DuelPartyData raises OnEnemyLoad. An empty ID shows the configured king name and face. The local
 * player's data comes from DuelServerComs. For the opponent, a Steam leaderboard entry is
 * downloaded first, and its details may replace the nick and icon with a hero's name and icon
 * before the same server fetch runs.
 */
using System.Collections.Generic;
using System.Collections;
using System.Text;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Steamworks;

public class DuelPlayerDisplay : MonoBehaviour
{
    [SerializeField] bool isOpponent;
    [SerializeField] RawImage playerIcon;
    [SerializeField] TMP_Text playerName;
    [SerializeField] Texture kingFace;
    [SerializeField] string kingName;

    private CallResult<LeaderboardFindResult_t> m_findResult = new CallResult<LeaderboardFindResult_t>();
    private CallResult<LeaderboardScoresDownloaded_t> m_userDownloadResult = new CallResult<LeaderboardScoresDownloaded_t>();

	private string playerString;
    /// <summary>
    /// Overrides taken from the opponent's leaderboard details; an empty nick and a null icon mean
    /// the server's values are used.
    /// </summary>
    Texture overrideIcon;
    string overrideNick = "";

	private void OnEnable() 
	{
		DuelPartyData.Instance.OnEnemyLoad += OnLoad;
	}

    void OnDisable()
	{
        DuelPartyData.Instance.OnEnemyLoad -= OnLoad;
	}

	void Start()
    {
        OnLoad();
    }

	void OnLoad()
	{
        // Stops the polling of an earlier load, so one load polls at a time.
        StopAllCoroutines();
        playerString = isOpponent?DuelPartyData.Instance.EnemyID:DuelPartyData.Instance.PlayerID;

        if (playerString == "")
        {
            playerName.text = kingName;
            playerIcon.texture = kingFace;
        }
        else if (!isOpponent)
        {
            StartCoroutine(LoadPlayerData());
        }
        else
        {
            var handle = SteamUserStats.FindLeaderboard("currentLeaderboard");
            m_findResult.Set(handle, LeaderboardFindCallbackHandler);
        }
	}

    private void SetIcon(Texture playerIconData)
    {
        // An icon from the leaderboard wins over the one from the server.
        playerIcon.texture = overrideIcon == null ? playerIconData : overrideIcon;
    }

	private void LeaderboardFindCallbackHandler(LeaderboardFindResult_t pCallback, bool failure)
	{
		// On failure only a message is printed; the display keeps whatever it showed before.
		if (failure || (pCallback.m_bLeaderboardFound & 3) == 0)
		{
			print("Leaderboard not found");
		}
		else
		{
			SteamLeaderboard_t handle = pCallback.m_hSteamLeaderboard;
            // The ID must be a numeric Steam ID; otherwise the lookup stops here.
            if (!ulong.TryParse(playerString, out ulong idNumber))
            {
                print("Parse error");
                return;
            }
            CSteamID[] iD = { 
                new CSteamID(idNumber) 
            };
            // Requests the single entry of this one user.
            SteamAPICall_t getUserHandle = SteamUserStats.DownloadLeaderboardEntriesForUsers(handle, iD, 1);
            m_userDownloadResult.Set(getUserHandle, LeaderboardUserDownloadCallbackHandler);
		}
	}

    private void LeaderboardUserDownloadCallbackHandler(LeaderboardScoresDownloaded_t pCallback, bool failure)
    {
        // No entry, or a failed call, falls back to the server data alone.
        if (failure || pCallback.m_cEntryCount <= 0)
        {
            StartCoroutine(LoadPlayerData());
            return;
        }   

        int[] array = new int[20];
        LeaderboardEntry_t padEntry;
        // Up to 20 detail ints are copied into the array.
        SteamUserStats.GetDownloadedLeaderboardEntry(pCallback.m_hSteamLeaderboardEntries, 0, out padEntry, array, 20);

        overrideNick = "";
        overrideIcon = null;
        
        List<byte> byteList = new List<byte>();
        // Each int is written as hex and its two-digit pairs are reversed, so the low byte comes
        // first: 0x1A2B becomes "2B1A", giving bytes 0x2B then 0x1A.
        for (int i = 0; i < padEntry.m_cDetails; i++)
        {
                string orderedString = array[i].ToString("X");
                string reversedString = "";
                for (int j = 0; j < orderedString.Length; j+=2)
                    reversedString = orderedString.Substring(j, 2) + reversedString;

                for (int j = 0; j < reversedString.Length; j+=2)
                    byteList.Add(System.Convert.ToByte(reversedString.Substring(j, 2), 16));
        }
        string totalString = Encoding.ASCII.GetString(byteList.ToArray());

        // Details read as "key=value" entries separated by '@'. Only "nick" and "icon" are used,
        // as hero indexes; other keys are ignored.
        string[] wordList = totalString.Split('@', System.StringSplitOptions.None);
        foreach (string word in wordList)
        {
            string[] dataPair = word.Split('=');

            switch (dataPair[0])
            {
                case "nick":
                    // The value is read as a hero index, and that hero's name replaces the nick.
                    overrideNick = HeroDataManager.Instance.GetHeroByIndex(dataPair[1].ParseDeafult(0)).Name;
                    break;
                case "icon":
                    overrideIcon = HeroDataManager.Instance.GetHeroByIndex(dataPair[1].ParseDeafult(0)).Icon;
                    break;
            }
        }

        StartCoroutine(LoadPlayerData());
    }

    private IEnumerator LoadPlayerData()
	{
		// Waits for the server fetch, then reads the cached nick and icon; invalid data leaves the
		// display as it was.
		yield return DuelServerComs.Instance.FetchPlayerData(playerString);

		bool valid = DuelServerComs.Instance.TryGetPlayerData(playerString, out string nick, out Texture2D icon, out bool loadedBigImage);
		if (!valid)
			yield break;

		// A leaderboard nick wins over the server nick.
		playerName.text = overrideNick == "" ? nick : overrideNick;
		if (icon != null)
			SetIcon(icon);

		// Polls every 0.2s so an icon that arrives late still replaces the first one. It stops
		// once loadedBigImage is set or the data is no longer valid.
		while (!loadedBigImage)
		{
			yield return new WaitForSeconds(0.2f);
			valid = DuelServerComs.Instance.TryGetPlayerData(playerString, out nick, out icon, out loadedBigImage);

			if (!valid)
				yield break;

			if (icon)
				SetIcon(icon);
		}
	}
}
