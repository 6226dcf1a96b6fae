using System.Collections.Generic;
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The controller cursor's button hints: a row an option, its button's sprite beside the
/// translated phrase of what it does. Sits on the controller cursor, which the states move.
/// </summary>
public class CursorController : MonoBehaviour
{
    public static CursorController Instance;

    /// <summary>
    /// The rows' icons; each row's text is a child of its icon, so hiding the icon hides the row.
    /// </summary>
    [SerializeField]
    private List<Image> icons = new();

    [SerializeField]
    private List<TextMeshProUGUI> texts = new();

    public List<(Sprite Sprite, string Text)> CurrentOptions { get; private set; } = new();

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Shows the options in the first rows and hides the rows left over.
    /// </summary>
    public void SetUp(List<(Sprite Sprite, string Text)> options)
    {
        CurrentOptions = options;
        for (var i = 0; i < icons.Count; i++)
        {
            icons[i].gameObject.SetActive(i < options.Count);
            if (i >= options.Count) continue;
            icons[i].sprite = options[i].Sprite;
            texts[i].text = LeanLocalization.GetTranslationText(options[i].Text);
        }
    }
}
