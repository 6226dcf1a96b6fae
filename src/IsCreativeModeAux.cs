/*
 * True only outside duel mode with the CreativeMode preference set to 1.
 */
using UnityEngine;

public class IsCreativeModeAux
{
    public static bool IsCreativeMode =>
        !DuelProgressManager.IsGameModeDuel &&
        PlayerPrefs.GetInt("CreativeMode", 0) == 1;
}
