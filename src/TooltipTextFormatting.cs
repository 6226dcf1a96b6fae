using System.Text.RegularExpressions;
using Lean.Localization;
using UnityEngine;

/// <summary>
/// Fills the tooltips' texts: "{key}" placeholders take the attribute's value, and "(a/b/c)" lists
/// highlight the value of the current level.
/// </summary>
public class TooltipTextFormatting : MonoBehaviour
{
    [SerializeField]
    private Color colorFaded = Color.gray;

    [SerializeField]
    private Color colorHighlight = Color.white;

    [SerializeField]
    private Color colorInfo = Color.white;

    /// <summary>
    /// Level 0 is the controller's own level; each "(a/b/c)" list highlights the piece of that
    /// level, so a controller at level 1 (the second) with "(10/20/30)" highlights 20. Without a
    /// controller the text is left as it is.
    /// </summary>
    public string ParseAttributeValue(string text, AttributeController attributes, int level)
    {
        if (string.IsNullOrEmpty(text) || !attributes)
        {
            return text;
        }
        text = Regex.Replace(text, @"\{(\w+)\}", match => Mathf.Round(attributes.GetAttribute(match.Groups[1].Value).Value).ToString());
        var tier = attributes.GetLevel() + level + 1;
        return Regex.Replace(text, @"\(([^()]*/[^()]*)\)", match => "(" + Highlight(match.Groups[1].Value, tier, colorHighlight) + ")");
    }

    public (string, string) ParseAttributeValue((string, string) text, AttributeController attributes, int level)
    {
        return (ParseAttributeValue(text.Item1, attributes, level), ParseAttributeValue(text.Item2, attributes, level));
    }

    /// <summary>
    /// Title, tier, description (extended with Shift) and the shift hint (the flavour with Shift).
    /// The description's numbers are faded while no hero has the synergy.
    /// </summary>
    public (string, string)[] SetUpSynergy(SynergyData synergy, int amount)
    {
        string title = new ColoredText(synergy.GetTranslatedName(), synergy.Color);
        var tier = string.Format(LeanLocalization.GetTranslationText("synergyAmount", "", "{0}", true), amount);
        var description = ShiftPair("synergyDesc_" + synergy.Name);
        description.Item1 = ColorManager.Instance.ReplaceColorTags(ColorizeByTier(description.Item1, amount, synergy.Color, false));
        description.Item2 = ColorManager.Instance.ReplaceColorTags(ColorizeByTier(description.Item2, amount, synergy.Color, false));
        return new (string, string)[]
        {
            (title, title),
            (tier, tier),
            description,
            (LeanLocalization.GetTranslationText("holdShiftForMoreInfo", "", "", true), LeanLocalization.GetTranslationText("synergyFlavor_" + synergy.Name, "", "", true))
        };
    }

    /// <summary>
    /// The hero's name (untranslated, as the key of its "heroName_", "heroDesc_" and "heroFlavor_"
    /// phrases), its level (none in the shop, where it is not bought yet), its description
    /// (extended with Shift) and the shift hint (the flavour with Shift). No hero gives empty texts.
    /// </summary>
    public (string, string)[] SetHeroRework(HeroDataRework heroData, bool isShop)
    {
        if (!heroData)
            return new (string, string)[4];
        var attributes = heroData.GetComponent<AttributeController>();
        var level = isShop ? "" : "Lvl " + heroData.Level;
        var description = ParseAttributeValue(ShiftPair("heroDesc_" + heroData.Name), attributes, 0);
        return new (string, string)[]
        {
            (heroData.Name, heroData.Name),
            (level, level),
            (ColorManager.Instance.ReplaceColorTags(description.Item1), ColorManager.Instance.ReplaceColorTags(description.Item2)),
            (LeanLocalization.GetTranslationText("holdShiftForMoreInfo", "", "", true), LeanLocalization.GetTranslationText("heroFlavor_" + heroData.Name, "", "", true))
        };
    }

    /// <summary>
    /// The key's phrase, and its "_Ext" phrase for Shift, which falls back to the first.
    /// </summary>
    private static (string, string) ShiftPair(string key)
    {
        var text = LeanLocalization.GetTranslationText(key, "", "", true);
        return (text, LeanLocalization.GetTranslationText(key + "_Ext", "", text, true));
    }

    /// <summary>
    /// Colours a template by walking the regex matches, which are a bracketed group, a number with
    /// an optional decimal and "s" suffix, or a line prefix up to a colon. Unmatched text is copied
    /// through unchanged.
    /// </summary>
    public string ColorizeByTier(string text, int tier, Color color, bool colorAnyway = true)
    {
        var lastIndex = 0;
        var newText = "";
        for (var match = Regex.Match(text, @"\((.*?)\)|(\d+(\.\d+)?(s)?)|(^).*:", RegexOptions.Multiline); match.Success; match = match.NextMatch())
        {
            var q = match.Value;
            newText += text.Substring(lastIndex, match.Index - lastIndex);
            lastIndex = match.Index + match.Length;

            string colored;
            if (q.Contains(":"))
            {
                // Headers containing "-" are dimmed by 30% and those with "*" by 60%.
                var newColor = colorInfo;
                if (q.Contains("-"))
                    newColor = ChangeIntensity(newColor, -0.3f);
                else if (q.Contains("*"))
                    newColor = ChangeIntensity(newColor, -0.6f);
                colored = new ColoredText(q, newColor);
            }
            else if (q.Contains("/"))
            {
                colored = "(" + Highlight(match.Groups[1].Value, tier, color) + ")";
            }
            else if (colorAnyway || tier > 0)
            {
                colored = new ColoredText(q, color);
            }
            else
            {
                // A locked tier (0 or lower) shows its numbers faded.
                colored = new ColoredText(q, colorFaded);
            }
            newText += colored;
        }
        return newText + text.Substring(lastIndex);
    }

    /// <summary>
    /// Tier n highlights the nth slash piece and fades the others; tier -1 highlights every piece.
    /// </summary>
    private string Highlight(string piece, int number, Color color)
    {
        var pieces = piece.Split('/');
        for (var i = 0; i < pieces.Length; i++)
            pieces[i] = new ColoredText(pieces[i], number == -1 || i == number - 1 ? color : colorFaded);
        return string.Join("/", pieces);
    }

    /// <summary>
    /// Scales RGB by 1+percentage, so -0.3 leaves 70% of each channel; alpha is unchanged.
    /// </summary>
    private static Color ChangeIntensity(Color color, float percentage)
    {
        color.r *= 1 + percentage;
        color.g *= 1 + percentage;
        color.b *= 1 + percentage;
        return color;
    }
}
