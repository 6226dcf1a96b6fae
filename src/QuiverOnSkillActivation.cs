/*
 * Bounces a quiver each time the linked skill activates, scaling it from quiverPower times its
 * starting scale back to that scale over 0.3 seconds. Any running tween is killed first, so quick
 * activations restart from the enlarged scale.
 */
using DG.Tweening;
using UnityEngine;

public class QuiverOnSkillActivation : MonoBehaviour
{
    [SerializeField] private Transform quiverTransform;
    [SerializeField] private BaseSkill skill;
    [SerializeField] private float quiverPower = 1.75f;

    private Vector3 scale;

    private void Start()
    {
        // The rest scale is captured once, so every bounce returns to it.
        scale = quiverTransform.localScale;
    }
    private void OnDestroy()
    {
        quiverTransform.DOKill();
    }
    private void OnEnable()
    {
        skill.OnSkillActivated += QuiverAnimation;
    }
    private void OnDisable()
    {
        skill.OnSkillActivated -= QuiverAnimation;
    }
    private void QuiverAnimation()
    {
        quiverTransform.DOKill();
        quiverTransform.DOScale(scale, 0.3f)
                                    .From(scale * quiverPower).SetEase(Ease.OutBounce);
    }
}
