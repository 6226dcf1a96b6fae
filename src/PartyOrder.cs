/// <summary>
/// The party slots, in the server's order.
/// </summary>
public enum PartyOrder
{
    Front,
    Left,
    Back,
    Right
}
