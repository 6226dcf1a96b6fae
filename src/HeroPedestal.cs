/*
 * Shows a given hero's sprite on an image and keeps that hero's data. When the pointer leaves, the
 * shared tooltip closes; entering does nothing.
 */
using Sirenix.Serialization;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HeroPedestal : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] Image heroImage;
    HeroDataRework data;
    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        TooltipManager.Instance.End();
    }

    public void DisplayHero(HeroDataRework heroData)
    {
        heroImage.sprite = heroData.Sprite;
        data = heroData;
    }
}
