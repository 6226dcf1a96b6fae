/*
 * On start, gives this object's SpriteRenderer a sprite drawn from hats by the Random extension,
 * or gives the sprite to its UI Image when there is no SpriteRenderer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BirthdayHatController : MonoBehaviour
{
    [SerializeField] private List<Sprite> hats = new List<Sprite>();

    void Start()
    {
        SpriteRenderer sprtRndr = GetComponent<SpriteRenderer>();
        if (sprtRndr)
        {
            sprtRndr.sprite = hats.Random();
        }
        else
        {
            Image image = GetComponent<Image>();

            if (image)
            {
                image.sprite = hats.Random();
            }
        }
    }
}
