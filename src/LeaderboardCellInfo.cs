/*
 * Holds one leaderboard row's data and decodes the Steam detail ints that carry per-row overrides.
 * The constructor turns the first m_cDetails ints into bytes and reads them as ASCII. It splits
 * that text into key=value pairs on '@' and maps known keys to the override nick, icon, score and
 * win counts. Unknown keys are skipped.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LeaderboardCellInfo {
    public string SteamID;
    public long Points;
    public int Rank;
    public int ActiveWins;
    public int PassiveWins;
    public Texture OverrideIcon;
    public string OverrideNick = "";
}

public class LeaderboardCellDetailInfo {
    public Texture OverrideIcon;
    public long OverrideScore;
    public int ActiveWins;
    public int PassiveWins;
    public string OverrideNick = "";

    public LeaderboardCellDetailInfo(int m_cDetails, int[] detailsArray) {
        var TmpByteArray = new List<byte>();
        for (var count = 0; count < m_cDetails; count++) {
            // Uppercase hex without leading zeros, two characters per byte.
            var hexText = detailsArray[count].ToString("X");
            var reversedHex = "";
            // Reverses the byte pairs so the lowest byte comes first: 0x41424344 gives "41424344"
            // and then "44434241", i.e. bytes 0x44, 0x43, 0x42, 0x41.
            for (var charIdx = 0; charIdx < hexText.Length; charIdx += 2) {
                reversedHex = hexText.Substring(charIdx, 2) + reversedHex;
            }
            for (int byteIdx = 0; byteIdx < reversedHex.Length; byteIdx += 2) {
                TmpByteArray.Add(System.Convert.ToByte(reversedHex.Substring(byteIdx, 2), 16));
            }
        }

        var tmpText = System.Text.Encoding.ASCII.GetString(TmpByteArray.ToArray());

        var details = tmpText.Split('@');
        foreach (var ex in details) {
            var infoDetail = ex.Split('=');
            switch (infoDetail[0]) {
                case "nick":
                    // nick and icon values are hero indexes; the row takes that hero's Name or
                    // Icon.
                    OverrideNick = HeroDataManager.Instance.GetHeroByIndex(infoDetail[1].ParseDeafult(0)).Name;
                    break;
                case "icon":
                    OverrideIcon = HeroDataManager.Instance.GetHeroByIndex(infoDetail[1].ParseDeafult(0)).Icon;
                    break;
                // Both score keys fill OverrideScore, so whichever comes later in the text wins.
                case "realScore":
                    OverrideScore = infoDetail[1].ParseDeafultLong(0);
                    break;
                case "score":
                    OverrideScore = infoDetail[1].ParseDeafultLong(0);
                    break;
                case "aWins":
                    ActiveWins = infoDetail[1].ParseDeafult(0);
                    break;
                case "pWins":
                    PassiveWins = infoDetail[1].ParseDeafult(0);
                    break;
            }
        }
    }
}
