/*
 * Component attaching hero data, a save flag and a shadow entity.
 */
using UnityEngine;

public class HeroDataRef : MonoBehaviour
{
    public HeroDataRework HeroData;
    public bool CanSaveData;
    public EntityController ShadowHeroEntity;
}
