using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementManager : MonoBehaviour
{
    public static AchievementManager Instance;

    public List<AchievementData> AchievementsDataList = new List<AchievementData>();

    private void Awake()
    {
        Instance = this;
    }

    public bool CheckIfCompleted(string achievementName) => AchievementsDataList.Exists(x => x.Name == achievementName && x.Progress > 0);
}

[Serializable]
public class AchievementData
{
    public string Name;
    public int Progress;
}
