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
}

[Serializable]
public class AchievementData
{
    public string Name;
    public int Progress;
}
