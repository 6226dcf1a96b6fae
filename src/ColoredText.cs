using UnityEngine;

/// <summary>
/// A text in a colour, as rich text: "<color=#FF0000>text</color>".
/// </summary>
public class ColoredText
{
    private readonly string text;
    private readonly Color color;

    public ColoredText(string text, Color color)
    {
        this.text = text;
        this.color = color;
    }

    public override string ToString()
    {
        return "<color=#" + ColorUtility.ToHtmlStringRGB(color) + ">" + text + "</color>";
    }

    public static implicit operator string(ColoredText coloredText) => coloredText.ToString();
}
