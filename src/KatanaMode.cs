/*
 * Equips the katana look and adds its damage and cooldown attribute values to this entity when the
 * component starts.
 */
using Wicked;
using UnityEngine;

public class KatanaMode : MonoBehaviour
{
    [SerializeField] AttributeValue cooldownAttribute;
    [SerializeField] AttributeValue damageAttribute;
    [SerializeField] Sprite katanaSprite;

    // Start is called before the first frame update
    void Start()
    {
        // Searches this object and its parents for the GraphicsContainer.
        GetComponentInParent<GraphicsContainer>().WeaponSpriteRenderer.sprite = katanaSprite;
        var attributeController = gameObject.GetComponentPlugged<AttributeController>();
        attributeController.AddAttributeValue("dmg", damageAttribute);
        attributeController.AddAttributeValue("cdr", cooldownAttribute);
    }
}
