using UnityEngine;

namespace Audio
{
    /// <summary>
    /// Plays one-shot sound effects, each on its own short-lived audio source.
    /// </summary>
    public static class SoundManager
    {
        /// <summary>
        /// randomPitch varies the pitch a little, so repeated sounds do not ring the same.
        /// </summary>
        public static void Play(AudioClip clip, float volume, bool randomPitch = true)
        {
            var source = new GameObject("Sound " + clip.name).AddComponent<AudioSource>();
            source.pitch = randomPitch ? Random.Range(0.9f, 1.1f) : 1f;
            source.PlayOneShot(clip, volume);
            Object.Destroy(source.gameObject, clip.length);
        }
    }
}
