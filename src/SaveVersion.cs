using System.Text.RegularExpressions;

public static class SaveVersion
{
    /// <summary>
    /// The numeric part of an application version: "1.4.2b hotfix" gives "1.4.2".
    /// </summary>
    public static string PrepString(string version)
    {
        var match = Regex.Match(version ?? "", @"\d+(\.\d+)*");
        return match.Success ? match.Value : version;
    }
}
