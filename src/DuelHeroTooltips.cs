/*
 * Shows a hero tooltip while the pointer is over a duel slot chosen by team and index. When
 * enabled, it looks up that slot's spawned entity and card from the matching DuelSpawner and
 * resolves the hero definition from the card's ID.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DuelHeroTooltips : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private int team = (int)CombatSpawner.Teams.Allies;
    [SerializeField] private int index;

    private HeroDataRework heroDataRework;
    private EntityController entityController;

    private void OnEnable()
    {
        DuelSpawner duelSpawner = DuelSpawnerHub.GetDuelSpawner(team);
        entityController = duelSpawner.GetSpawnedHeroAtPosition(index);
        // Reset first so that a slot with no card shows no hero left over from an earlier enable.
        heroDataRework = null;

        DuelHeroCard card = duelSpawner.GetHeroCardAtPosition(index);
        if (card != null)
            heroDataRework = HeroDataManager.Instance.GetHeroByID(card.ID);
    }

    /// <summary>
    /// Prefers the live spawned entity's attributes, which include level, item and party bonuses,
    /// and falls back to the hero definition's attributes, or null when neither exists.
    /// </summary>
    public AttributeController GetAttributeController
    {
        get
        {
            if (entityController)
                return entityController.GetComponent<AttributeController>();
            if (heroDataRework)
                return heroDataRework.GetComponent<AttributeController>();
            return null;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        TooltipManager.Instance?.SetHeroRework(heroDataRework, GetAttributeController, false);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        TooltipManager.Instance?.End();
    }
}
