using System;
using UnityEngine;

/// <summary>
/// A skin's sound for one use, by its id.
/// </summary>
[Serializable]
public class SkinSFX
{
    public string ID;
    public AudioClip AudioClip;
    public float Volume = 1f;
}
