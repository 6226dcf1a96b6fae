using UnityEngine;

public class StageDisplay : MonoBehaviour
{
    [SerializeField] private WaveCounter waveCounter;

    public void SetWaveText(int currentWave, int waveCount, CombatDifficulties difficulty)
    {
        // Converts the zero-based wave index for display, so wave 0 shows as 1.
        waveCounter.SetWave(currentWave + 1, waveCount, difficulty);
    }
}
