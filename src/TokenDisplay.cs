using UnityEngine;

/// <summary>
/// A stack of tokens of one synergy.
/// </summary>
public class TokenDisplay : MonoBehaviour
{
    public int Count;
    public SynergyData Synergy;
}
