/// <summary>
/// Frostbite: active while held; the first heavy hit breaks it.
/// </summary>
public class FrostbiteBuff : BuffBase
{
    public bool Active { get; private set; }
    public bool Broken { get; private set; }

    public FrostbiteBuff()
    {
        Id = "Frostbite";
    }

    public override bool Activate(BuffController buffController, EntityController owner)
    {
        Active = true;
        return true;
    }

    public void SetBroken() => Broken = true;

    public override void Stack(BuffBase newInstance)
    {
    }

    public override void Deactivate() => Active = false;
}
