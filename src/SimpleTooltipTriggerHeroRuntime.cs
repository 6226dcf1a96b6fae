using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Hover target inside a hero panel: shows the tooltip of the hero the panel holds now, with that
/// hero's attributes.
/// </summary>
public class SimpleTooltipTriggerHeroRuntime : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    private HeroDataRework Hero => GetComponentInParent<EndCombatHudHero>()?.heroData;

    public AttributeController GetAttributeController => Hero ? Hero.GetComponent<AttributeController>() : null;

    public void OnPointerEnter(PointerEventData eventData)
    {
        TooltipManager.Instance?.SetHeroRework(Hero, GetAttributeController, false);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        TooltipManager.Instance?.End();
    }
}
