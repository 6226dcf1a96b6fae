using System;
using System.Collections.Generic;
using Effects;
using UnityEngine;
using UnityEngine.Serialization;


[Serializable]
public class WaveSlot
{
    public List<WaveData> PossibleWaves;

    /// <summary>
    /// Returns one entry chosen at random, or null when the list is empty.
    /// </summary>
    public WaveData GetRandom()
    {
        if (PossibleWaves.Count == 0)
            return null;

        // The int overload excludes the upper bound, so the index stays below Count.
        return PossibleWaves[UnityEngine.Random.Range(0, PossibleWaves.Count)];
    }
}
