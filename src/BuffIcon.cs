using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A buff's icon over its unit: the sprite, a stack counter, and blinking when about to expire.
/// </summary>
public class BuffIcon : MonoBehaviour
{
    [SerializeField] private Image image;
    [SerializeField] private TMP_Text counterText;
    [SerializeField] private float blinkPeriod = 0.25f;

    public bool Blinking { get; private set; }
    public int Counter { get; private set; }
    public Sprite Sprite { get; private set; }

    /// <summary>
    /// isNew hides the counter of a fresh icon.
    /// </summary>
    public void SetUp(Sprite sprite, bool isNew)
    {
        Sprite = sprite;
        if (image) image.sprite = sprite;
        if (isNew) SetCounter(0, false);
    }

    public void SetCounter(int counter, bool show)
    {
        Counter = counter;
        if (!counterText) return;
        counterText.text = counter.ToString();
        counterText.gameObject.SetActive(show);
    }

    public void StartBlinking() => Blinking = true;

    public void StopBlinking()
    {
        Blinking = false;
        if (image) image.enabled = true;
    }

    private void Update()
    {
        if (Blinking && image)
            image.enabled = Mathf.Repeat(Time.time, blinkPeriod * 2) < blinkPeriod;
    }
}
