using TMPro;
using UnityEngine;

/// <summary>
/// One cell of the tooltip: title, synergy, description and small text. Each holds a pair, the
/// first shown normally and the second while Shift is held; empty texts are hidden.
/// </summary>
public class TooltipCell : MonoBehaviour
{
    [SerializeField]
    private TMP_Text title;

    [SerializeField]
    private TMP_Text synergy;

    [SerializeField]
    private TMP_Text description;

    [SerializeField]
    private TMP_Text small;

    public TooltipPreset Preset;

    private (string, string) titleText;
    private (string, string) synergyText;
    private (string, string) descriptionText;
    private (string, string) smallText;

    private void Update()
    {
        // Redraws only on the Shift edge, to swap between the short and the extended text.
        var shift = InputManager.PlayerControls.ShopActions.Shift;
        if (shift.WasPressedThisFrame() || shift.WasReleasedThisFrame())
        {
            Render();
        }
    }

    public void SetUpCell(string title, string synergy, string description, string small)
    {
        SetUpRefText((title, title), (synergy, synergy), (description, description), (small, small));
    }

    public void SetUpRefText((string, string) title, (string, string) synergy, (string, string) description, (string, string) small)
    {
        titleText = title;
        synergyText = synergy;
        descriptionText = description;
        smallText = small;
        Render();
    }

    private void Render()
    {
        var shift = InputManager.PlayerControls.ShopActions.Shift.IsPressed();
        Show(title, shift ? titleText.Item2 : titleText.Item1);
        Show(synergy, shift ? synergyText.Item2 : synergyText.Item1);
        Show(description, shift ? descriptionText.Item2 : descriptionText.Item1);
        Show(small, shift ? smallText.Item2 : smallText.Item1);
    }

    private static void Show(TMP_Text field, string text)
    {
        field.gameObject.SetActive(!string.IsNullOrEmpty(text));
        field.text = text;
    }
}
