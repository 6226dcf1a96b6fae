/*
 * Shows a hero tooltip while the pointer is over this element and ends it on exit. It uses the
 * hero data read once in Start from the parent EndCombatHudHero.
 */
using DataBaseClasses.ClassObjects;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class RunHistoryHeroTooltip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    private HeroDataRework heroDataRework;
    
    void Start()
    {
        var hud = transform.parent.GetComponent<EndCombatHudHero>();
        heroDataRework = hud.heroData;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        TooltipManager.Instance?.SetHeroRework(heroDataRework, null, false);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        TooltipManager.Instance?.End();
    }
}
