using Heroes;

/// <summary>
/// A shop part that holds a hero: a card for sale or a party slot.
/// </summary>
public interface IHeroHolder
{
    Hero GetHero();
}
