/*
 * Asset that builds a stage's wave list: forced start waves, then RandomWavesCount picks from
 * RandomWaves, then forced end waves, in that order.
 */
using UnityEngine;
using System.Collections.Generic;
using Heroes;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

[CreateAssetMenu(fileName = "New Stage Data", menuName = "Waves/Stage Data", order = 1)]
public class StageData : ScriptableObject
{
    [FormerlySerializedAs("forcedWavesStart")] public List<TextAsset> ForcedWavesStart = new List<TextAsset>();
    [FormerlySerializedAs("randomWaves")] public List<TextAsset> RandomWaves = new List<TextAsset>();
    [FormerlySerializedAs("randomWavesCount")] public int RandomWavesCount;
    [FormerlySerializedAs("forcedWavesEnd")] public List<TextAsset> ForcedWavesEnd = new List<TextAsset>();

    public List<TextAsset> GetStageConfiguration()
    {
        List<TextAsset> configuration = new List<TextAsset>();

        configuration.AddRange(ForcedWavesStart);

        List<int> pickedIndexes = new List<int>();

        var heroCount = HeroDataManager.Instance.heroes.Count;

        // Limits the search for distinct picks, so the loop ends even when there are fewer random
        // waves than picks.
        int tryCount = 100;
        while (pickedIndexes.Count < RandomWavesCount)
        {
            tryCount--;
            int pickedIndex = Random.Range(0, RandomWaves.Count);

            // Tries to add new indexes in case of repeated ones
            if (!pickedIndexes.Contains(pickedIndex) || tryCount < 0)
                pickedIndexes.Add(pickedIndex);
        }

        foreach (var index in pickedIndexes)
        {
            var wave = RandomWaves[index];

            configuration.Add(wave);
        }

        configuration.AddRange(ForcedWavesEnd);

        return configuration;
    }
}
