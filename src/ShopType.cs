/// <summary>
/// What a shop slot holds, which picks the input state its ShopSelector pushes.
/// </summary>
public enum ShopType
{
    None,
    ShopHero,
    ShopItem,
    PartyHero
}
