/*
 * Singleton that plays a listed sound by its id, scaling the sound's own volume by the shop
 * volume.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The menu's sounds, played by name.
/// </summary>
public class WickedAudio : MonoBehaviour
{
    public static WickedAudio Instance;

    [SerializeField] private List<SkinSFX> sounds = new List<SkinSFX>();

    private void Awake()
    {
        // The last instance to wake replaces any earlier one.
        Instance = this;
    }

    public void Play(string id)
    {
        // The first entry with the id wins, and an unknown id plays nothing.
        var sound = sounds.Find(x => x.ID == id);
        if (sound != null) Audio.SoundManager.Play(sound.AudioClip, sound.Volume * AudioVolumes.ShopVolume);
    }
}
