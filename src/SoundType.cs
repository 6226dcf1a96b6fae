namespace Data
{
    /// <summary>
    /// The menu sounds.
    /// </summary>
    public enum SoundType
    {
        ButtonDefault,
        ButtonSwap,
        GUI__BUTTON_HOVER,
        UIPopupOpen,
        HOVER,
        YES,
        NO
    }
}
