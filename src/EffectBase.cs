/*
 * Base for effects that subclasses activate on a target and load from an AttributeController.
 */
using UnityEngine;

public abstract class EffectBase : MonoBehaviour
{
    public abstract void Activate(EntityController target, EntityController owner, GameObject activator = null);
    public abstract void LoadAttributes(AttributeController attributeController);
}
