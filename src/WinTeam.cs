namespace EnummNamespace
{
    /// <summary>
    /// The sides a combat can be won by, as team numbers: the lord's side is the player's.
    /// </summary>
    public static class WinTeam
    {
        public const int Lord = 1;
    }
}
