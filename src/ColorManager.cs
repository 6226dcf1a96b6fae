using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// The game's named colours (rarities, heroes, synergies, gold); an unknown name is white.
/// </summary>
public class ColorManager : MonoBehaviour
{
    public static ColorManager Instance;

    [SerializeField]
    private List<NamedColor> colors = new List<NamedColor>();

    private void Awake()
    {
        Instance = this;
    }

    public Color GetKeyColor(string key)
    {
        return TryGetColor(key, out var color) ? color : Color.white;
    }

    public string GetKeyHex(string key)
    {
        return "#" + ColorUtility.ToHtmlStringRGB(GetKeyColor(key));
    }

    /// <summary>
    /// Turns the tags of named colours into colour tags: "<gold>5</gold>" becomes
    /// "<color=#FFD700>5</color>". Other tags are left as they are.
    /// </summary>
    public string ReplaceColorTags(string text)
    {
        return Regex.Replace(text, @"<(/?)(\w+)>", match =>
        {
            if (!TryGetColor(match.Groups[2].Value, out var color))
                return match.Value;
            return match.Groups[1].Value == "/" ? "</color>" : "<color=#" + ColorUtility.ToHtmlStringRGB(color) + ">";
        });
    }

    private bool TryGetColor(string key, out Color color)
    {
        var found = colors.Find(x => x.Key == key);
        color = found?.Color ?? Color.white;
        return found != null;
    }

    [Serializable]
    public class NamedColor
    {
        public string Key;
        public Color Color;
    }
}
