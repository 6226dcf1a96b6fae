/// <summary>
/// The volume of each kind of sound, as the options set them.
/// </summary>
public static class AudioVolumes
{
    public static float EffectVolume = 1f;
    public static float ShopVolume = 1f;
    public static float BardVolume = 1f;
}
