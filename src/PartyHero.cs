using System;
using UnityEngine;

/// <summary>
/// A slot of the player's party on the shop screens.
/// </summary>
public class PartyHero : MonoBehaviour
{
    /// <summary>
    /// Raised with the hero when one is bought into this slot.
    /// </summary>
    public Action<HeroDataRework> OnBuyHero;

    /// <summary>
    /// The slot's place, which is also the direction that reaches it: 0 up, 1 left, 2 down,
    /// 3 right.
    /// </summary>
    public int Index;

    /// <summary>
    /// The hero in the slot; null while it is empty.
    /// </summary>
    public HeroDataRework HeroDataL;

    /// <summary>
    /// Shows the slot's direction key while a token is picked.
    /// </summary>
    [SerializeField]
    private GameObject hotkeyObject;

    private void OnEnable()
    {
        HotkeyManager.Register(this, hotkeyObject);
    }

    private void OnDisable()
    {
        HotkeyManager.Unregister(this);
    }

    /// <summary>
    /// A token levels the slot's hero, so it is taken while the hero is below the top level.
    /// </summary>
    public bool CanReceiveToken(ShopTokenDisplay token)
    {
        return HeroDataL && !HeroDataL.IsMaxLevel;
    }

    /// <summary>
    /// Puts a bought hero in the empty slot and in the party at the slot's place, tells the hero's
    /// parts that it joined and raises OnBuyHero; a full slot refuses.
    /// </summary>
    public bool ReceiveHero(HeroDataRework hero)
    {
        if (HeroDataL) return false;
        HeroDataL = hero;
        PartyData.Instance.HeroesRework[Index] = hero;
        foreach (var part in hero.GetComponents<IEnterParty>())
            part.EnterParty(false);
        OnBuyHero?.Invoke(hero);
        return true;
    }

    /// <summary>
    /// Takes what is dropped on the slot: a token the hero can receive is spent on one XP.
    /// fromMouse tells a mouse drag from the controller; the hero takes it the same either way.
    /// </summary>
    public void FilterDragInteraction(GameObject dropped, bool fromMouse)
    {
        var token = dropped.GetComponent<ShopTokenDisplay>();
        if (!token || !CanReceiveToken(token)) return;
        HeroDataL.AddXP();
        Destroy(dropped);
    }
}
