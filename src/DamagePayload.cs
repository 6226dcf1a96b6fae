/// <summary>
/// One hit or heal on its way to a Health: the amount, who dealt it and who takes it. A modifier
/// clears IsLethal to let the hit leave its target at zero without killing it.
/// </summary>
public class DamagePayload
{
    public float Value;
    public EntityController Owner;
    public EntityController Target;
    public bool IsLethal = true;

    public DamagePayload(float amount, EntityController source)
    {
        Value = amount;
        Owner = source;
    }

    public DamagePayload(DamagePayload copy)
    {
        Value = copy.Value;
        Owner = copy.Owner;
        Target = copy.Target;
        IsLethal = copy.IsLethal;
    }
}
