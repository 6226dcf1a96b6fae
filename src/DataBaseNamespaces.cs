namespace DataBaseClasses.ClassObjects
{
    /// <summary>
    /// Marks the namespace, which the duel history scripts import and do not use.
    /// </summary>
    public static class NamespaceMarker
    {
    }
}

namespace DataBaseClasses.FootballScripts.TurnBased
{
    /// <summary>
    /// Marks the namespace, which the duel history scripts import and do not use.
    /// </summary>
    public static class NamespaceMarker
    {
    }
}
