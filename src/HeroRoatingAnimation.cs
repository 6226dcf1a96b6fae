/*
 * Shows a randomly chosen hero's art on an image, or hides it by making it fully transparent.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroRoatingAnimation : MonoBehaviour
{
    [SerializeField]
    private Image hero;

    public void PickRandomHeroArt()
    {
        hero.sprite = HeroDataManager.Instance.allHeroPool.Random().Sprite;
    }

    public void HideAnim()
    {
        hero.color = Color.clear;
    }
}
