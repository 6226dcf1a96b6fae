/*
 * Swaps in bodySprite for entities whose original team is not Lord; with no sprite assigned,
 * nothing changes.
 */
using UnityEngine;

public class TeamSpriteChanger : MonoBehaviour {
    [SerializeField] private Sprite bodySprite;

    private void Start() {
        var controller = gameObject.GetComponentPlugged<EntityController>();
        if (!bodySprite || controller.OriginalTeam == EnummNamespace.WinTeam.Lord) return;
        controller.GetComponent<GraphicsContainer>().BodySpriteRenderer.sprite = bodySprite;
    }
}
