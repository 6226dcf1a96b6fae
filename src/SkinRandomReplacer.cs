/*
 * Gives an object's sprite one skin variant chosen at random from a list of extra IDs. Missing
 * references are filled in Awake, and in Start the same chosen ID is used for the sprite and
 * passed to the SkinController.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkinRandomReplacer : MonoBehaviour
{
    /// <summary>
    /// The default list holds one empty string, so the random pick has an entry to draw from.
    /// </summary>
    [SerializeField] private List<string> possibleIDs = new List<string>() { "" };
    [SerializeField] private SkinController skinController;
    [SerializeField] private SpriteRenderer spriteRenderer;

    private void Awake()
    {
        if (spriteRenderer == null)
            spriteRenderer = gameObject.GetComponentPlugged<SpriteRenderer>();

        if (skinController == null)
            skinController = gameObject.GetComponentPlugged<SkinController>();
    }

    private void Start()
    {
        string selectedID = possibleIDs.Random();

        spriteRenderer.sprite = skinController.GetSprite(selectedID);

        // The controller is told which ID was picked, so it keeps the same variant as the sprite
        // set above.
        skinController.ChangeExtraID(selectedID);
    }
}
