using UnityEngine;

namespace Audio
{
    public static class SoundManager
    {
        /// <summary>
        /// Plays the clip once at the given volume.
        /// </summary>
        public static void Play(AudioClip clip, float volume, bool randomPitch = true)
        {
            if (!clip) return;
            AudioSource.PlayClipAtPoint(clip, Vector3.zero, volume);
        }
    }
}
