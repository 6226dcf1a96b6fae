/*
 * Moves an object back and forth along x with a DOTween sequence. A RectTransform is moved by its
 * anchored position, and anything else by its local position. In loop mode the sequence yoyos
 * forever and flips the direction flag each step. Otherwise one step runs and then the object's
 * whole root hierarchy is destroyed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HorizontalMovementLoop : MonoBehaviour
{
    [SerializeField]
    public float startDirection = 1;
    /// <summary>
    /// Used as the tween's duration in seconds, so larger values move more slowly.
    /// </summary>
    [SerializeField]
    public float speed = 5;
    [SerializeField] 
    public Ease easeType = Ease.InOutSine;
    [SerializeField]
    public bool loop = true;
    [SerializeField]
    public float range;
    [SerializeField]
    public bool forceStart;
    [SerializeField]
    public bool randomStartDirection;

    Sequence mySequence;

    void Start()
    {
        if (forceStart)
        {
            Animate();
        }
    }

    public void Animate()
    {
        if (randomStartDirection)
        {
            // A draw from 0 to 99 gives an even chance of flipping the starting direction.
            if (Random.Range(0, 100) >= 50)
            {
                startDirection *= -1;
            }
        }
        RectTransform mRect = GetComponent<RectTransform>();
        if (mRect != null)
        {
            mySequence = DOTween.Sequence();
            // The target is the current x plus range times direction. For example, x 100, range 20
            // and direction -1 tween to 80, and in loop mode back to 100. SetEase and SetLoops
            // apply to the whole sequence.
            mySequence.Append(mRect.DOAnchorPosX(mRect.anchoredPosition.x + (range * startDirection), speed)).SetEase(easeType).SetLoops(loop ? -1 : 0, LoopType.Yoyo).OnStepComplete(loop ? Loop : End);
        }
        else
        {
            mySequence = DOTween.Sequence();
            mySequence.Append(transform.DOLocalMoveX(transform.localPosition.x + (range * startDirection), speed)).SetEase(easeType).SetLoops(loop ? -1 : 0, LoopType.Yoyo).OnStepComplete(loop ? Loop : End);
        }
    }

    private void OnDestroy()
    {
        mySequence.Kill();
    }

    private void Loop()
    {
        // Only tracks the current direction; the running tween is not changed.
        startDirection *= -1;
    }

    private void End()
    {
        // Destroys the root object, not just this one, so the entire hierarchy goes away after a
        // non-looping move.
        Destroy(transform.root.gameObject);
        mySequence.Kill();
    }
}
