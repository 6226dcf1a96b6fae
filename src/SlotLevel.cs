/*
 * Shows a slot hero's rank sprite and token progress. SetUp activates the display for valid data,
 * and ShutDown hides it.
 */
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class SlotLevel : MonoBehaviour
{
    [SerializeField] private Image rankImage;
    [SerializeField] private Sprite[] rankImages;
    [SerializeField] private TMP_Text tokensText;

    public void SetUp(HeroData heroData)
    {
        // Invalid data returns before activation, so a hidden display stays hidden.
        if (!heroData.IsValid())
            return;

        gameObject.SetActive(true);

        string tokenList = "";

        // Don't display when the hero is at max level
        if (heroData.Level != heroData.MaxLevel)
        {
            // One dot per token slot: held tokens are plain and the rest are black, so 3 per level
            // with 1 held gives one plain and two black dots.
            for (int i = 0; i < heroData.TokensPerLevel; i++)
            {
                tokenList += i < heroData.Tokens ? "." : new ColoredText(".", Color.black);
            }
        }

        tokensText.text = tokenList;

        // A level below 1 or an empty sprite array keeps the current rank sprite.
        if (heroData.Level < 1 || rankImages.Length == 0)
            return;

        // The level picks a sprite from 1 up and is clamped to the last one, so level 5 with 3
        // sprites uses index 2.
        rankImage.sprite = rankImages[Mathf.Min(heroData.Level - 1, rankImages.Length - 1)];
    }

    public void ShutDown()
    {
        gameObject.SetActive(false);
    }
}
