using System;
using UnityEngine;

/// <summary>
/// A skill that its entity's SkillController runs. An enabled skill registers itself when it starts
/// and leaves the loop when destroyed; a disabled one, or one kept out of the loop, runs only when
/// another part calls TrySkill.
/// </summary>
public abstract class BaseSkill : MonoBehaviour
{
    [SerializeField] private int priority;
    [SerializeField] private bool inSkillLoop = true;

    public Action OnSkillActivated;

    private SkillController skillController;

    public int Priority => priority;

    /// <summary>
    /// False when the skill could not fire; cooldown is how long the loop waits after it.
    /// </summary>
    public abstract bool TrySkill(out float cooldown);

    protected virtual void Start()
    {
        if (!inSkillLoop) return;
        skillController = gameObject.GetComponentPlugged<SkillController>();
        if (skillController) skillController.RegisterSkill(this);
    }

    protected virtual void OnDestroy()
    {
        if (skillController) skillController.RemoveSkill(this);
    }
}
