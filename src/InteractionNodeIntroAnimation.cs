using UnityEngine;
using DG.Tweening;

public class InteractionNodeIntroAnimation : MonoBehaviour
{
    void Start()
    {
        RectTransform rt = GetComponent<RectTransform>();

        DOTween.Sequence()
        .Append(rt.DOLocalMoveX(-9, 0))
        .Append(rt.DOLocalMoveX(0, 2));
    }
}
