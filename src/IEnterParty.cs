/// <summary>
/// A part told when its hero joins the party; isLoad is true when the party is loaded from a save.
/// </summary>
public interface IEnterParty
{
    void EnterParty(bool isLoad = false);
}
