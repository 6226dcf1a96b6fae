/*
 * Singleton shop tooltip that follows the mouse. Each SetUp overload fills four sections (title,
 * synergies, description, small text) as pairs of normal and extended text, then calls
 * RenderTooltip. RenderTooltip shows the second text of each pair while Shift is held, and Update
 * redraws when Shift changes. ColorizeByTier and Highlight add color tags to titles, numbers and
 * slash-separated tier values, dimming the values that are not active.
 */
using System;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;

public class ShopTooltip : MonoBehaviour
{
    [SerializeField] private Color colorFaded;
    [SerializeField] private Color colorHighlight;
    [SerializeField] private Color colorInfo;
    [SerializeField] private TMP_Text description;
    [SerializeField] private TMP_Text small;

    [SerializeField] private TMP_Text synergies;
    [SerializeField] private TMP_Text title;
    /// <summary>
    /// The first instance wins, and later instances destroy their own GameObject in Awake.
    /// </summary>
    public static ShopTooltip Instance;
    private Camera cam;
    /// <summary>
    /// Each pair holds the normal text first and the Shift text second.
    /// </summary>
    private (string, string) descriptionText;

    private (string, string) smallText;

    private (string, string) synergiesText;

    private (string, string) titleText;
    private RectTransform rectTransform;

    private bool hideShit = false;


    private void Awake()
    {
        if (Instance)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;

        cam = Camera.main;

        rectTransform = GetComponent<RectTransform>();
    }

    private void Start()
    {
        // Starts hidden until a SetUp call shows it.
        gameObject.SetActive(false);
    }

    private void Update()
    {
        // RenderTooltip is skipped while Space is held, which freezes the contents, so releasing
        // Space redraws them.
        if (Input.GetKeyUp(KeyCode.Space))
            RenderTooltip();

        FollowMouse();

        // Redraws on both Shift press and Shift release so that the view switches between normal
        // and extended text.
        if (InputManager.PlayerControls.ShopActions.Shift.WasPressedThisFrame() ||
            InputManager.PlayerControls.ShopActions.Shift.WasReleasedThisFrame())
        {
            RenderTooltip();
        }
    }

    public void SetUp(Heroes.Hero hero)
    {
        ClearTexts();

        var name = hero.Name;
        titleText = (name, name);

        var synergiesText = "";
        foreach (var syn in hero.HeroSynergies)
            synergiesText += new ColoredText(syn.Name, syn.Color) + " ";

        this.synergiesText = (synergiesText, synergiesText);

        // A tier of -1 colors every slash-separated value, because no particular level is
        // selected.
        string descriptionText = ColorizeByTier(hero.TooltipText, -1, colorHighlight);

        this.descriptionText = (descriptionText,
            ColorizeByTier(hero.TooltipTextExtended, -1, colorHighlight));

        smallText = ("(Hold shift for more information)", hero.FlavorText);

        RenderTooltip();
    }

    public void SetUp(HeroData heroData)
    {
        var hero = heroData.Hero;
        var heroLevel = heroData.Level;

        var isMaxLevel = heroData.Level == heroData.MaxLevel;
        // For example, with TokensPerLevel 5 and Tokens 2, the line reads "Level n (3 tokens
        // left)".
        var tokensLeft = heroData.TokensPerLevel - heroData.Tokens;
        var tokensLeftOrMaxLvl = isMaxLevel ? "max lvl" : tokensLeft + " tokens left";

        var synTitle = string.Format("Level {0} ({1})", heroData.Level, tokensLeftOrMaxLvl);

        ClearTexts();

        var name = hero.Name;
        titleText = (name, name);

        var synergiesText = synTitle + "\n";
        foreach (var syn in hero.HeroSynergies)
            synergiesText += new ColoredText(syn.Name, syn.Color) + " ";

        this.synergiesText = (synergiesText, synergiesText);

        var descriptionText = ColorizeByTier(hero.TooltipText, heroLevel, colorHighlight);

        this.descriptionText = (descriptionText,
            ColorizeByTier(hero.TooltipTextExtended, heroLevel, colorHighlight));

        var smallText = "(Hold shift for more information)";
        this.smallText = (smallText, hero.FlavorText);

        RenderTooltip();
    }

    public void SetUp(SynergyData synergy, int amount)
    {
        ClearTexts();
        var name = (string)new ColoredText(synergy.Name, synergy.Color);
        titleText = (name, name);

        var maxStacks = synergy.GetComponent<SynergyBonusBase>().MaxStacks;

        string nextBracketStatus;
        // While below MaxStacks, the tooltip shows how many heroes the next tier needs, and "hero"
        // is singular only for 1.
        if (maxStacks > amount)
        {
            var nextBracket =
                synergy.GetComponent<SynergyBonusBase>().GetAmountForNextTier(amount);
            nextBracketStatus = string.Format("\n(+{0} {1} for next tier)", nextBracket,
                nextBracket == 1 ? "hero" : "heroes");
        }
        else
        {
            nextBracketStatus = " (MAX)";
        }

        var tier = synergy.GetComponent<SynergyBonusBase>().GetCurrentTier(amount);
        // Tier 0 shows a locked label in place of a tier number.
        var tierDisplay = tier > 0 ? "Tier " + tier : "(Tier Locked <sprite=10>)";
        var synergiesText = tierDisplay + nextBracketStatus;

        this.synergiesText = (synergiesText, synergiesText);

        // Uses the shared formatter with colorAnyway false, so plain numbers are faded while the
        // synergy is at tier 0.
        var descriptionText = ColorManager.Instance.ReplaceColorTags(
            TooltipManager.Instance.formatter.ColorizeByTier(synergy.EffectDescription, tier, synergy.Color, false));

        this.descriptionText = (descriptionText,
            ColorManager.Instance.ReplaceColorTags(
                TooltipManager.Instance.formatter.ColorizeByTier(synergy.EffectDescriptionExtended, tier, synergy.Color,
                    false)));

        var smallText = "(Hold shift for more information)";
        this.smallText = (smallText, synergy.FlavorText);

        RenderTooltip();
    }

    public void SetUp(TokenDisplay token)
    {
        ClearTexts();
        // The title reads as the count, then "x", then the colored synergy name, for example "3x"
        // followed by the name.
        var name = string.Format("{0}x{1}", token.Count, (ColoredText)new(token.Synergy.Name, token.Synergy.Color));
        titleText = (name, name);

        string text = "(Drag to a hero in your party to level it up!)";
        smallText = (text, text);

        RenderTooltip();
    }

    /// <summary>
    /// Builds the same layout as the TokenDisplay overload, but from raw synergy data and a count.
    /// </summary>
    public void SetTokenRework(SynergyData data, int count)
    {
        ClearTexts();
        var name = string.Format("{0}x{1}", count, (ColoredText)new(data.Name, data.Color));
        titleText = (name, name);

        string text = "(Drag to a hero in your party to level it up!)";
        smallText = (text, text);

        RenderTooltip();
    }

    public void SetUp(string title, string synergy, string description, string small)
    {
        ClearTexts();

        titleText = (title, title);
        synergiesText = (synergy, synergy);
        descriptionText = (description, description);
        smallText = (small, small);

        RenderTooltip();
    }

    public void End()
    {
        // Checks the object first, so calling End after the tooltip has been destroyed does
        // nothing.
        if (gameObject)
            gameObject.SetActive(false);
    }

    private void FollowMouse()
    {
        // Camera.main is read again on every call, rather than relying on the value cached in
        // Awake.
        cam = Camera.main;
        var mousePosition = cam.ScreenToWorldPoint(Input.mousePosition);

        // The tooltip opens away from the nearer side. If the cursor is at world x above 0, the
        // right edge is anchored. The vertical pivot follows the cursor's share of screen height,
        // so near the top the tooltip hangs downward.
        rectTransform.pivot = new Vector2(mousePosition.x > 0 ? 1 : 0, Input.mousePosition.y / cam.pixelHeight);
        // Offsets the tooltip by half a unit from the cursor. For example, a cursor at x 2 places
        // it at 1.5.
        transform.position = new Vector3(mousePosition.x - (mousePosition.x > 0 ? 0.5f : -0.5f), mousePosition.y, 0);
    }

    /// <summary>
    /// Walks every regex match and copies the text between matches unchanged. A match is a
    /// parenthesized group, a number with an optional decimal part and "s", or a line start through
    /// its last colon. For example, with tier 2, "Damage: (10/20/30)" becomes "Damage:" in the info
    /// color and "(10/20/30)" with only 20 highlighted.
    /// </summary>
    private string ColorizeByTier(string text, int tier, Color color, bool colorAnyway = true)
    {
        var lastIndex = 0;

        var newText = "";
        for (var match =
                 Regex.Match(text, @"\((.*?)\)|(\d+(\.\d+)?(s)?)|(^).*:", RegexOptions.Multiline);
             match.Success;
             match = match.NextMatch())
        {
            var matchText = match.Value;

            newText += text.Substring(lastIndex, match.Index - lastIndex);

            lastIndex = match.Index + match.Length;

            //Title
            string colored;
            // A colon-ending line title gets the info color, dimmed by 30% if it contains "-" or
            // by 60% if it contains "*".
            if (matchText.Contains(":"))
            {
                var newColor = colorInfo;
                if (matchText.Contains("-"))
                {
                    newColor = ChangeIntensity(newColor, -0.3f);
                }
                else if (matchText.Contains("*"))
                {
                    newColor = ChangeIntensity(newColor, -0.6f);
                }
                colored = new ColoredText(matchText, newColor);
            }
            //Numbers separated by a /
            else if (matchText.Contains("/"))
            {
                // Group 1 holds the text inside the parentheses. The brackets are put back around
                // the highlighted values.
                var bracketContents = match.Groups[1].Value;

                colored = "(" + Highlight(bracketContents, tier, color) + ")";
            }
            else if (colorAnyway)
            {
                colored = new ColoredText(matchText, color);
            }
            else
            {
                // When colorAnyway is false, numbers use the full color only if the tier is above
                // 0.
                if (tier > 0)
                    colored = new ColoredText(matchText, color);
                else
                    colored = new ColoredText(matchText, colorFaded);
            }

            newText += colored;
        }

        // Appends whatever follows the last match, or the whole text if nothing matched.
        newText += text.Substring(lastIndex, text.Length - lastIndex);
        return newText;
    }

    private void ClearTexts()
    {
        // Resets every section so that an overload which sets only some sections leaves the others
        // hidden.
        descriptionText = ("", "");
        synergiesText = ("", "");
        titleText = ("", "");
        smallText = ("", "");
    }

    private void RenderTooltip()
    {
        // While Space is held, the tooltip keeps its current contents and does not follow the new
        // data.
        if (Input.GetKey(KeyCode.Space))
        {
            return;
        }

        var shift = InputManager.PlayerControls.ShopActions.Shift.IsPressed();

        var titleText = shift ? this.titleText.Item2 : this.titleText.Item1;
        var synergiesText = shift ? this.synergiesText.Item2 : this.synergiesText.Item1;
        var descriptionText = shift ? this.descriptionText.Item2 : this.descriptionText.Item1;
        var smallText = shift ? this.smallText.Item2 : this.smallText.Item1;

        // Each empty section is hidden, so it takes no space in the layout.
        title.gameObject.SetActive(titleText != "");
        title.text = titleText;
        synergies.gameObject.SetActive(synergiesText != "");
        synergies.text = synergiesText;
        description.gameObject.SetActive(descriptionText != "");
        description.text = descriptionText;
        small.gameObject.SetActive(smallText != "");
        small.text = smallText;

        gameObject.SetActive(true);

        FollowMouse();
    }

    /// <summary>
    /// Splits on "/" and colors the values one by one. If number is -1, every value gets the color.
    /// Otherwise only the value at 1-based position number gets it, and the rest are faded. For
    /// example, number 3 on "1/2/3/4" highlights only 3, and number 0 fades all of them.
    /// </summary>
    private string Highlight(string piece, int number, Color color)
    {
        var splitPiece = piece.Split('/');

        var finalPiece = "";
        for (var i = 0; i < splitPiece.Length; i++)
        {
            if (number == -1)
            {
                finalPiece += new ColoredText(splitPiece[i], color);
            }
            //Colored
            else if (i == number - 1)
            {
                finalPiece += new ColoredText(splitPiece[i], color);
            }
            //Uncolored
            else
            {
                finalPiece += new ColoredText(splitPiece[i], colorFaded);
            }

            //End
            if (i < splitPiece.Length - 1)
            {
                finalPiece += "/";
            }
        }

        return finalPiece;
    }

    /// <summary>
    /// Scales RGB by 1 plus percentage and leaves alpha unchanged; -0.3 gives 70% brightness.
    /// </summary>
    private static Color ChangeIntensity(Color color, float percentage)
    {
        Color newColor = color;
        newColor.r *= 1 + percentage;
        newColor.g *= 1 + percentage;
        newColor.b *= 1 + percentage;
        return newColor;
    }
}
