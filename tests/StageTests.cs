/*
 * Tests how a stage builds its wave list: forced start waves, then a random pick from the random
 * pool, then forced end waves. The assertions check the order, the total count and what the random
 * section may contain.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class StageTests : World
{
    [Fact]
    public void StageWavesAreForcedStartDistinctRandomsThenForcedEnd()
    {
        TitleScene();
        List<TextAsset> Waves(params string[] names) => names.Select(n => new TextAsset(n) { name = n }).ToList();
        var stage = ScriptableObject.CreateInstance<StageData>();
        (stage.ForcedWavesStart, stage.RandomWaves, stage.RandomWavesCount, stage.ForcedWavesEnd) = (Waves("a"), Waves("r1", "r2", "r3", "r4"), 3, Waves("boss"));

        // One start wave, three random and one end wave give 5 waves. The three middle waves must
        // be distinct members of the four-wave pool.
        var waves = stage.GetStageConfiguration().Select(w => w.name).ToList();
        Assert.Equal(("a", "boss", 5), (waves[0], waves[4], waves.Count));
        Assert.Equal(3, waves.Skip(1).Take(3).Intersect(new[] { "r1", "r2", "r3", "r4" }).Count());

        // With only two waves in the pool, the three random slots must still be filled from r1 and
        // r2 alone, and both must appear.
        stage.RandomWaves = Waves("r1", "r2");
        Assert.Equal(new[] { "r1", "r2" }, stage.GetStageConfiguration().Skip(1).Take(3).Select(w => w.name).Distinct().OrderBy(n => n));
    }
}
