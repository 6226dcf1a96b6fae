using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A synergy token in the shop's token panel, which can be picked up to give away.
/// </summary>
public class ShopTokenDisplay : MonoBehaviour, ISubmitHandler
{
    /// <summary>
    /// Shown while the token is picked.
    /// </summary>
    [SerializeField]
    private GameObject pickedMarker;

    public Selectable Selectable => GetComponent<Selectable>();

    /// <summary>
    /// Picks the token up; fromMouse tells a mouse drag from the controller, and the token looks
    /// picked the same either way.
    /// </summary>
    public void FullPick(bool fromMouse)
    {
        pickedMarker.SetActive(true);
    }

    public void Unpick()
    {
        pickedMarker.SetActive(false);
    }

    /// <summary>
    /// Submitted with the controller, the token is picked and takes the controller's input.
    /// </summary>
    public void OnSubmit(BaseEventData eventData)
    {
        if (!InputManager.IsMouseActive)
            InputManager.AddState(new TokenOptionInputState(gameObject) { Cursor = CursorController.Instance });
    }
}
