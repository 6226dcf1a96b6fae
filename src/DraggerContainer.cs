using Heroes;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The picture of the hero being dragged in the shop; it follows the pointer until the drag ends.
/// </summary>
public class DraggerContainer : MonoBehaviour
{
    [SerializeField] private Image image;

    private void Update()
    {
        var position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        transform.position = new Vector3(position.x, position.y, 0);
    }

    public void SetUp(Hero hero)
    {
        image.sprite = hero.Sprite;
        gameObject.SetActive(true);
    }

    public void End()
    {
        gameObject.SetActive(false);
    }
}
