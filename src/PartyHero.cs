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
}
