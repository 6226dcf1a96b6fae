using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The run's progress in the normal mode: the most valuable heroes of the last combat.
/// </summary>
public class ProgressManager : MonoBehaviour
{
    public static ProgressManager Instance;

    [SerializeField]
    private List<HeroDataRework> mvpList = new List<HeroDataRework>();

    private void Awake()
    {
        Instance = this;
    }

    public IEnumerable<HeroDataRework> GetMVPList() => mvpList;
}
