/// <summary>
/// The volume of each kind of sound.
/// </summary>
public static class AudioVolumes
{
    public static float ShopVolume = 1f;
}
