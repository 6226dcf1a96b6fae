/*
 * Writes the chosen mutation number into KrasisMutation, then destroys its own GameObject.
 */
using UnityEngine;

public class MutationSelectionController : MonoBehaviour
{
    public AttributeController AttributeController;
    public void SetMutation(int mutation)
    {
        AttributeController.SetAttribute("KrasisMutation", new AttributeValue(mutation));
        Destroy(gameObject);
    }
}
