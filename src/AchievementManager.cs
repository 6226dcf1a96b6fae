using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementManager : MonoBehaviour
{
    public static AchievementManager Instance;

    public List<AchievementData> AchievementsDataList = new List<AchievementData>();
    /// <summary>
    /// The biomancer's mutation and zone pairs seen, such as "23".
    /// </summary>
    public HashSet<string> KaijuCombinationsFound = new HashSet<string>();

    private void Awake()
    {
        Instance = this;
    }

    public void KaijuCombinations(string combination) => KaijuCombinationsFound.Add(combination);

    /// <summary>
    /// Creative runs earn no achievements.
    /// </summary>
    public bool IsBlockedAchievements() => IsCreativeModeAux.IsCreativeMode;

    public bool CheckIfCompleted(string achievementName) => AchievementsDataList.Exists(x => x.Name == achievementName && x.Progress > 0);
}

[Serializable]
public class AchievementData
{
    public string Name;
    public int Progress;
}
