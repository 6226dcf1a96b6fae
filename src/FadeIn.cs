using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Waits holdFor seconds, then fades every listed sprite from startingFade to endingFade.
/// </summary>
public class FadeIn : MonoBehaviour
{
    [SerializeField] private float fadeTime = 1;

    [SerializeField] private float startingFade = 0.2f;
    [SerializeField] private float endingFade = 1f;

    [SerializeField] private float holdFor;

    [SerializeField] private List<SpriteRenderer> spritesToFade;

    private void Start()
    {
        Sequence sequence = DOTween.Sequence();
        
        sequence.AppendInterval(holdFor);

        foreach (var sprt in spritesToFade)
        {
            // Each fade is inserted at the end of the hold interval, so all sprites fade in parallel
            // after it. From sets the starting alpha right away, so the sprites stay at startingFade
            // during the hold.
            sequence.Insert(holdFor, sprt.DOFade(endingFade, fadeTime).From(startingFade));
        }

        sequence.Play();
    }
}
