/*
 * Runs a skin shop panel: on enable it rebuilds one cell per visible skin of every hero, and the
 * right side shows the name, image and buy, equip or unequip option of the selected cell.
 * Selecting a cell deselects the previous one and redraws the right side. The buy, equip and
 * unequip handlers update SkinManager first, then the cell, then redraw. The first cell created is
 * selected by default, and selectedSkin is the state all handlers act on.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Audio;
using Lean.Localization;
using TMPro;
using Data;

public class SkinPool : MonoBehaviour
{
    [SerializeField] private SkinCellPool skinCellRef;
    [SerializeField] private GameObject cellsPanel;

    [SerializeField] private TMP_Text skinName;
    [SerializeField] private Image skinImage;

    [SerializeField] private GameObject buyOption;
    [SerializeField] private TMP_Text buyPriceDisplay;
    [SerializeField] private GameObject equipOption;
    [SerializeField] private GameObject unequipOption;

    private SkinCellPool selectedSkin;

    private void OnEnable()
    {
        // The cells of an earlier enable are dropped, so each skin is listed once.
        foreach (Transform child in cellsPanel.transform) Destroy(child.gameObject);

        var allSkins = SkinManager.GetAllSkins();

        // Only the very first cell over all heroes becomes the default selection.
        bool isFirst = true;
        List<SkinCellPool> heroSkinCells = new List<SkinCellPool>();

        foreach(var heroSkins in allSkins)
        {
            heroSkinCells.Clear();

            // The equipped index is compared with the raw list index i below, so both count from
            // the same zero.
            int equippedSkinIndex = SkinManager.GetHeroEquippedSkinIndex(heroSkins.Key);

            // Starts at 1, so the skin at index 0 of each hero is never listed.
            for(int i = 1; i < heroSkins.Value.Count; i++)
            {
                if (heroSkins.Value[i].Hide)
                    continue;

                var cell = AddSkinCell(heroSkins.Value[i], i == equippedSkinIndex);

                heroSkinCells.Add(cell);

                cell.OnEquip += OnCellEquip;
                cell.OnSelected += OnCellSelect;

                if (isFirst)
                {
                    isFirst = false;
                    selectedSkin = cell;
                }
            }

            // Each cell of this hero is handed the list of cells built for this hero in this pass.
            heroSkinCells.ForEach(x => x.HeroLink(heroSkinCells));
        }
        
        LoadRightSide();
    }

    /// <summary>
    /// Creates the cell under cellsPanel, fills it from skinData and marks it equipped before
    /// returning it to OnEnable.
    /// </summary>
    private SkinCellPool AddSkinCell(SkinData skinData, bool isEquipped)
    {
        var cell = Instantiate(skinCellRef, cellsPanel.transform);
        cell.Setup(skinData);

        if(isEquipped)
            cell.Equip();

        return cell;
    }

    private void OnCellSelect(SkinCellPool selectedCell)
    {
        // Clicking the already selected cell changes nothing and skips the redraw.
        if (selectedSkin == selectedCell)
            return;

        if(selectedSkin != null)
            selectedSkin.Deselect();

        selectedSkin = selectedCell;

        LoadRightSide();
    }

    private void OnCellEquip(SkinCellPool selectedCell)
    {
    }

    /// <summary>
    /// Redraws the right side for selectedSkin and leaves exactly one of the three options visible.
    /// </summary>
    private void LoadRightSide()
    {
        // For example, HeroID "bard" with Index 2 gives the key "skinName_bard2".
        string skinID = string.Format("skinName_{0}{1}", selectedSkin.SkinData.HeroID, selectedSkin.SkinData.Index);

        // If no translation exists, the key itself is shown as the name.
        skinName.text = LeanLocalization.GetTranslationText(skinID, "", skinID);
        skinImage.sprite = selectedSkin.SkinData.GetHeroSkin(false);
        
        // All three options are hidden first, so the branch below only has to switch one on.
        buyOption.SetActive(false);
        equipOption.SetActive(false);
        unequipOption.SetActive(false);

        if (!selectedSkin.SkinData.Unlocked)
        {
            buyOption.SetActive(true);
            buyPriceDisplay.text = string.Format("{0}<sprite=28>", selectedSkin.SkinData.Cost);
        }
        else
        {
            if (SkinManager.IsSkinEquipped(selectedSkin.SkinData))
                unequipOption.SetActive(true);
            else
                equipOption.SetActive(true);
        }
    }

    public void BuyButton()
    {
        // When UnlockSkin reports failure, only the refusal sound plays and nothing changes.
        if (!SkinManager.UnlockSkin(selectedSkin.SkinData))
            AudioMenuOpener.Play(SoundType.NO);
        else
        {
            WickedAudio.Instance.Play("buyBig");
            // A successful purchase equips the skin at once, which also redraws the right side.
            EquipButton();
        }
    }

    public void EquipButton()
    {
        SkinManager.EquipSkin(selectedSkin.SkinData);

        selectedSkin.Equip();

        LoadRightSide();
    }

    public void UnequipButton()
    {
        SkinManager.UnequipSkin(selectedSkin.SkinData);

        selectedSkin.Unequip();

        LoadRightSide();
    }
}
