/*
 * Fades a sprite and its extra renderers out after a hold, then ends the object. If it has a
 * Health component, Health.Die runs; otherwise OnDie fires and the object is destroyed. It starts
 * on Start unless told to wait for Activate, and it runs only once until Abort resets it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class FadeAndDie : MonoBehaviour
{
    [SerializeField] private SpriteRenderer rendererFade;

    [SerializeField] private float dieTime = 1f;

    [SerializeField] private float holdTime = 0.5f;

    [SerializeField] private List<SpriteRenderer> renderersExtra = new List<SpriteRenderer>();

    [SerializeField] private bool waitExternalTrigger = false;

    public Action OnDie;

    private Sequence sequence;

    private Health possibleHealth;

    private void Awake()
    {
        if (!rendererFade) rendererFade = GetComponent<SpriteRenderer>();

        possibleHealth = GetComponent<Health>();
    }

    void Start()
    {
        if (waitExternalTrigger) return;

        Activate();
    }

    private void OnDestroy()
    {
        foreach (var rndr in renderersExtra)
        {
            rndr.DOKill();
        }

        if (rendererFade) rendererFade.DOKill();

        if (sequence != null)
        {
            sequence.Kill();
        }
    }

    public void SetUp(Color color, bool waitExternalTrigger = false)
    {
        rendererFade.color = color;

        // Only a fully clear color is copied to the extra renderers; any other color changes the
        // main renderer alone.
        if (color == Color.clear)
        {
            foreach (var rndr in renderersExtra)
            {
                rndr.color = color;
            }
        }

        // Start reads this flag, so SetUp must run before the first frame to stop the automatic
        // start.
        this.waitExternalTrigger = waitExternalTrigger;
    }

    public void SetUp(bool waitExternalTrigger)
    {
        this.waitExternalTrigger = waitExternalTrigger;
    }

    IEnumerator HealthDeath(float dieAfter)
    {
        yield return new WaitForSeconds(dieAfter);
        possibleHealth.Die();
    }

    private bool singleActivation = false;

    public void Activate()
    {
        Activate(holdTime, dieTime);
    }

    public void Activate(float holdFor, float dieAfter)
    {
        if (singleActivation) return;
        singleActivation = true;

        sequence = DOTween.Sequence();
        // The joined fades share the second interval: with hold 0.5 and die 1, the sprites stay
        // opaque until 0.5 and reach zero at 1.
        sequence.AppendInterval(holdFor).AppendInterval(dieAfter - holdFor);

        if (rendererFade)
        {
            sequence.Join(rendererFade.DOFade(0, dieAfter - holdFor));
        }

        foreach (SpriteRenderer rndr in renderersExtra)
        {
            sequence.Join(rndr.DOFade(0, dieAfter - holdFor));
        }

        if (possibleHealth)
        {
            StartCoroutine(HealthDeath(dieAfter));
        }
        else
        {
            // The wait starts only after the sequence ends, so with hold 0.5 and die 1 the object
            // is destroyed about 1.5 seconds in; the Health path instead calls Die dieAfter
            // seconds after activation.
            sequence.AppendCallback(() => StartCoroutine(Destruction(dieAfter - holdFor)));
        }

        sequence.Play();
    }

    IEnumerator Destruction(float timer)
    {
        yield return new WaitForSeconds(timer);
        OnDie?.Invoke();
        Destroy(gameObject);
    }

    public void Abort()
    {
        singleActivation = false;
        sequence.Kill();
        StopAllCoroutines();
    }
}
