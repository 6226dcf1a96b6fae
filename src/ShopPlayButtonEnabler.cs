using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Enables the first shop's play button once a hero has been bought.
/// </summary>
public class ShopPlayButtonEnabler : MonoBehaviour
{
    [SerializeField] private Button playButton;
    [SerializeField] private PartyHero[] heroes = new PartyHero[0];

    public bool heroBuyed;

    private void Awake()
    {
        playButton.interactable = heroBuyed;
        foreach (var hero in heroes)
            hero.OnBuyHero += _ =>
            {
                heroBuyed = true;
                playButton.interactable = true;
            };
    }
}
