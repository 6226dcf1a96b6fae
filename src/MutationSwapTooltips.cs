/*
 * Rebuilds the hero's tooltip preset list to match its current mutation and zone. The list is
 * cleared and filled with the preset group for the KrasisMutation value. A zone preset is then
 * inserted at index 1, and in duel mode a duel preset is inserted ahead of it. It refreshes on
 * Start, on KrasisMutation changes and on current-zone changes. In duel mode it also refreshes
 * when the hero is petted, which cycles the stored duel zone first.
 */
using System.Collections.Generic;
using UnityEngine;

public class MutationSwapTooltips : MonoBehaviour
{
    [SerializeField] private HeroDataRework heroData;
    [SerializeField] private AttributeController attributeController;
    [SerializeField] private List<TooltipPreset> tooltipZoneMutations = new List<TooltipPreset>();
    [SerializeField] private TooltipColumnSetup tooltipColumnSetup;
    [SerializeField] private List<TooltipPreset> tooltipDefault = new List<TooltipPreset>();
    [SerializeField] private List<TooltipPreset> tooltipPoison = new List<TooltipPreset>();
    [SerializeField] private List<TooltipPreset> tooltipMother = new List<TooltipPreset>();
    [SerializeField] private List<TooltipPreset> tooltipFrog = new List<TooltipPreset>();
    [SerializeField] private TooltipPreset tooltipZoneDuel;
  
    private void Start()
    {
        OnMutationChange();
    }
    private void OnEnable()
    {
        attributeController.OnAttributeChange += OnMutationChange;
        heroData.OnPet += OnPet;
        if (ZonesManager.Instance)
        {
            ZonesManager.Instance.OnCurrentZoneChange += OnMutationChange;
        }
    }
    private void OnDisable()
    {
        attributeController.OnAttributeChange -= OnMutationChange;
        heroData.OnPet -= OnPet;
        if (ZonesManager.Instance)
        {
            ZonesManager.Instance.OnCurrentZoneChange -= OnMutationChange;
        }
    }

    void OnPet()
    {
        if (!DuelProgressManager.IsGameModeDuel)
        {
            return;
        }
        // Cycles KrasisMutationZone through 1 to 5, with 0 counted as 1. For example, unset 0 goes
        // to 2, 4 goes to 5, and 5 wraps to 1.
        int zone = (int)attributeController.GetAttribute("KrasisMutationZone").Value;
        if (zone == 0)
        {
            zone = 1;
        }
        zone++;
        if (zone > 5)
        {
            zone = 1;
        }
        attributeController.SetAttribute("KrasisMutationZone", new AttributeValue(zone));
        OnMutationChange();
    }

    void OnMutationChange(string attKey)
    {
        if (attKey != "KrasisMutation")
        {
            return;
        }
        OnMutationChange();
    }
    void OnMutationChange()
    {
        tooltipColumnSetup.Presets.Clear();
        // The zone preset is inserted at index 1, so the chosen mutation group must hold at least
        // one preset.
        int currentMutation = (int)attributeController.GetAttribute("KrasisMutation").Value;
        ZoneId currentZone;
        switch (currentMutation)
        {
            case 0: tooltipColumnSetup.Presets.AddRange(tooltipDefault); break;
            case 1: tooltipColumnSetup.Presets.AddRange(tooltipPoison); break;
            case 2: tooltipColumnSetup.Presets.AddRange(tooltipMother); break;
            case 3: tooltipColumnSetup.Presets.AddRange(tooltipFrog); break;
        }
        //add zone related
        if (!CombatManager.Instance)
        {
            return;
        }
        if (DuelProgressManager.IsGameModeDuel)
        {
            // The duel zone comes from the stored value, 1 for Forest through 5 for Dreek.
            // Anything else, such as an unset 0, maps to Noone.
            var zone = (int)attributeController.GetAttribute("KrasisMutationZone").Value;
            switch(zone)
            {
                case 1: currentZone = ZoneId.Forest; break;
                case 2: currentZone = ZoneId.Frost; break;
                case 3: currentZone = ZoneId.Deep; break;
                case 4: currentZone = ZoneId.Koiland; break;
                case 5: currentZone = ZoneId.Dreek; break;
                default: currentZone = ZoneId.Noone; break;
            }
        }
        else
        {
            currentZone = CombatManager.Instance.Zone.zoneId;
        }
        
        // Unmatched zones, including Noone, fall back to the first zone preset.
        switch (currentZone)
        {
            case ZoneId.Forest: tooltipColumnSetup.Presets.Insert(1, tooltipZoneMutations.SafeIndex(0)); break;
            case ZoneId.Frost: tooltipColumnSetup.Presets.Insert(1, tooltipZoneMutations.SafeIndex(1)); break;
            case ZoneId.Deep: tooltipColumnSetup.Presets.Insert(1, tooltipZoneMutations.SafeIndex(2)); break;
            case ZoneId.Koiland: tooltipColumnSetup.Presets.Insert(1, tooltipZoneMutations.SafeIndex(3)); break;
            case ZoneId.Dreek: tooltipColumnSetup.Presets.Insert(1, tooltipZoneMutations.SafeIndex(4)); break;
            default: tooltipColumnSetup.Presets.Insert(1, tooltipZoneMutations.SafeIndex(0)); break;
        }

        if (DuelProgressManager.IsGameModeDuel)
        {
            // This also goes in at index 1, ahead of the zone preset. The order becomes the
            // mutation group's first preset, then the duel preset, then the zone preset, then the
            // rest.
            tooltipColumnSetup.Presets.Insert(1, tooltipZoneDuel);
        }
    }
}
