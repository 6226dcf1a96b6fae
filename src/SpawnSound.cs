/*
 * Plays one clip once, delay seconds after spawn, at volume scaled by the effect volume.
 */
using System.Collections;
using UnityEngine;

public class SpawnSound : MonoBehaviour
{
    [SerializeField] private AudioClip audioClip;
    [SerializeField] public float delay = 0f;
    [Range(0f, 1f)]
    [SerializeField] private float volume = 1f;

    /// <summary>
    /// A Start that returns IEnumerator runs as a coroutine, so the wait does not block spawning.
    /// </summary>
    private IEnumerator Start()
    {
        yield return new WaitForSeconds(delay);

        Audio.SoundManager.Play(audioClip, volume * AudioVolumes.EffectVolume);
    }
}
