/*
 * Plays the clip listed for a requested sound type at one shared volume, through the instance set
 * in Awake.
 */
using System;
using System.Collections.Generic;
using Audio;
using Data;
using UnityEngine;

/// <summary>
/// Plays the menu sounds by their type.
/// </summary>
public class AudioMenuOpener : MonoBehaviour
{
    public static AudioMenuOpener Instance;

    [SerializeField]
    private List<SoundClip> clips = new List<SoundClip>();

    [SerializeField]
    private float volume = 1f;

    private void Awake()
    {
        Instance = this;
    }

    public static void Play(SoundType soundType)
    {
        // An unlisted type hands a null clip to SoundManager. The first matching entry wins.
        SoundManager.Play(Instance.clips.Find(x => x.Type == soundType)?.Clip, Instance.volume);
    }

    [Serializable]
    public class SoundClip
    {
        public SoundType Type;
        public AudioClip Clip;
    }
}
