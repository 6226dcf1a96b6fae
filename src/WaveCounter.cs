using TMPro;
using UnityEngine;

/// <summary>
/// Shows which wave of the stage is being fought.
/// </summary>
public class WaveCounter : MonoBehaviour
{
    [SerializeField] private TMP_Text waveText;

    public void SetWave(int currentWave, int waveCount, CombatDifficulties difficulty)
    {
        waveText.text = $"{currentWave}/{waveCount}";
    }
}
