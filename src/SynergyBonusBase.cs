using System.Linq;
using UnityEngine;

/// <summary>
/// A synergy's tiers: how many of its heroes the party needs for each.
/// </summary>
public class SynergyBonusBase : MonoBehaviour
{
    [SerializeField] private int[] tierAmounts = { 2, 4, 6 };

    public int MaxStacks => tierAmounts[tierAmounts.Length - 1];

    /// <summary>
    /// The tiers reached, e.g. 4 heroes over 2/4/6 reach tier 2; none reached gives 0.
    /// </summary>
    public int GetCurrentTier(int amount)
    {
        return tierAmounts.Count(x => amount >= x);
    }

    /// <summary>
    /// Heroes still missing for the next tier, e.g. 3 heroes over 2/4/6 need 1 more.
    /// </summary>
    public int GetAmountForNextTier(int amount)
    {
        return tierAmounts.First(x => x > amount) - amount;
    }
}
