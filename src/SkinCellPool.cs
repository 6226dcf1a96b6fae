/*
 * Shows one SkinData in a list cell with equipped and selected marks. HeroLink gives each cell its
 * own copy of the hero's cell list, so Equip can clear the other cells' marks. A pointer press
 * marks the cell selected and raises OnSelected; clearing other selections is left to the
 * listener.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One skin in the skin shop's list; of one hero's cells only one shows as equipped.
/// </summary>
public class SkinCellPool : MonoBehaviour, IPointerDownHandler
{
    [SerializeField] private Image skinImage;
    [SerializeField] private GameObject equippedMark;
    [SerializeField] private GameObject selectedMark;

    public SkinData SkinData;
    public Action<SkinCellPool> OnEquip;
    public Action<SkinCellPool> OnSelected;

    private List<SkinCellPool> heroCells = new List<SkinCellPool>();

    public void Setup(SkinData skinData)
    {
        SkinData = skinData;
        skinImage.sprite = skinData.GetHeroSkin(false);
        // Both marks are reset, so a reused cell shows neither one until Equip or a press.
        equippedMark.SetActive(false);
        selectedMark.SetActive(false);
    }

    /// <summary>
    /// The list is copied, so later changes to the caller's list do not reach this cell.
    /// </summary>
    public void HeroLink(List<SkinCellPool> cells) => heroCells = new List<SkinCellPool>(cells);

    public void Equip()
    {
        // Clearing first matters when heroCells includes this cell; the mark set next stays on.
        heroCells.ForEach(x => x.Unequip());
        equippedMark.SetActive(true);
        OnEquip?.Invoke(this);
    }

    public void Unequip() => equippedMark.SetActive(false);

    public void Deselect() => selectedMark.SetActive(false);

    public void OnPointerDown(PointerEventData eventData)
    {
        selectedMark.SetActive(true);
        OnSelected?.Invoke(this);
    }
}
