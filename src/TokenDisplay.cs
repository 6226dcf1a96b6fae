using UnityEngine;

/// <summary>
/// A stack of tokens of one synergy.
/// </summary>
public class TokenDisplay : MonoBehaviour
{
    public int Count;
    public SynergyData Synergy;

    /// <summary>
    /// Takes tokens off the stack; a stack left with none is gone.
    /// </summary>
    public void RemoveTokens(int amount)
    {
        Count -= amount;
        if (Count > 0)
            return;

        Count = 0;
        Destroy(gameObject);
    }
}
