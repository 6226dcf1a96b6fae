using UnityEngine;

namespace Effects
{
    /// <summary>
    /// One wave of a stage, as a wave slot offers it.
    /// </summary>
    public class WaveData : ScriptableObject
    {
    }
}
