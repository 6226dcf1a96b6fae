using Lean.Localization;
using UnityEngine;

/// <summary>
/// A synergy the heroes share, with its colour; its texts are the "synergyName_", "synergyDesc_"
/// and "synergyFlavor_" phrases of its name.
/// </summary>
public class SynergyData : MonoBehaviour
{
    public string Name;
    public Color Color;
    public Sprite Sprite;

    public string EffectDescription => LeanLocalization.GetTranslationText("synergyDesc_" + Name, "", "", true);
    public string EffectDescriptionExtended => LeanLocalization.GetTranslationText("synergyDesc_" + Name + "_Ext", "", EffectDescription, true);
    public string FlavorText => LeanLocalization.GetTranslationText("synergyFlavor_" + Name, "", "", true);

    public string GetTranslatedName()
    {
        return LeanLocalization.GetTranslationText("synergyName_" + Name, "", Name, true);
    }
}
