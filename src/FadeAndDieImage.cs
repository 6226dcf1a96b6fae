/*
 * Fades a UI Image out after a hold: the main Image and the extra Images fade to zero together,
 * and the object is destroyed once dieAfter seconds have passed since activation.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FadeAndDieImage : MonoBehaviour
{
    [SerializeField] private Image renderer;

    [SerializeField] private float dieTime = 1f;

    [SerializeField] private float holdTime = 0.5f;

    [SerializeField] private List<Image> renderersExtra = new List<Image>();

    [SerializeField] private bool waitExternalTrigger = false;

    private Sequence sequence;

    private void Awake()
    {
        if (!renderer) renderer = GetComponent<Image>();
    }

    void Start()
    {
        if (waitExternalTrigger) return;

        Activate();
    }

    private void OnDestroy()
    {
        sequence.Kill();
    }

    public void SetUp(Color color, bool waitExternalTrigger = false)
    {
        // Only the main Image takes the color, and waitExternalTrigger must be set before Start to
        // stop the automatic start.
        renderer.color = color;
        this.waitExternalTrigger = waitExternalTrigger;
    }

    public void SetUp(bool waitExternalTrigger)
    {
        this.waitExternalTrigger = waitExternalTrigger;
    }

    private bool singleActivation = false;
    public void Activate(float holdFor, float dieAfter)
    {
        if (singleActivation) return;
        singleActivation = true;

        sequence = DOTween.Sequence();
        // The main fade is appended after the hold and the extras join it; with hold 0.5 and die
        // 1, the fade runs from 0.5 to 1, and the destroy timer set below also ends at 1.
        sequence.AppendInterval(holdFor).Append(renderer.DOFade(0, dieAfter - holdFor));

        foreach (var rndr in renderersExtra)
        {
            sequence.Join(rndr.DOFade(0, dieAfter - holdFor));
        }

        sequence.Play();
        Destroy(gameObject, dieAfter);
    }

    public void Activate()
    {
        Activate(holdTime, dieTime);
    }
}
