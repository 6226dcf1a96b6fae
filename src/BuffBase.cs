using UnityEngine;

/// <summary>
/// A buff held by a BuffController under its Id. A second buff with the same Id is stacked into
/// the held one.
/// </summary>
public abstract class BuffBase
{
    public string Id { get; set; }
    public Sprite Sprite { get; set; }

    /// <summary>
    /// False refuses the buff.
    /// </summary>
    public abstract bool Activate(BuffController buffController, EntityController owner);
    public abstract void Stack(BuffBase newInstance);
    public abstract void Deactivate();
}
