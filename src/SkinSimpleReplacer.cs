/*
 * Sets a sprite once from the SkinController, using the default sprite or the one for a fixed
 * extra ID. References are resolved in Awake before Start reads them.
 */
using UnityEngine;

public class SkinSimpleReplacer : MonoBehaviour
{
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private string extraID = "";
    [SerializeField] private SkinController skinController;

    private void Awake()
    {
        if (spriteRenderer == null)
            spriteRenderer = gameObject.GetComponentPlugged<SpriteRenderer>();

        if(skinController == null)
            skinController = gameObject.GetComponentPlugged<SkinController>();
    }

    private void Start()
    {
        // An empty extraID selects the parameterless GetSprite; any other value selects that
        // variant.
        spriteRenderer.sprite = extraID == "" ? skinController.GetSprite() : skinController.GetSprite(extraID);
    }
}
