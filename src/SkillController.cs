/*
 * Runs an entity's skills in a coroutine loop. Each pass tries the skills from highest priority
 * down; when one fires, the loop waits for the duration it returned and then starts again from the
 * top. Stop and Refresh halt or restart the loop and the attack graphics, and both do nothing
 * while Locked is set. The remove methods halt the loop before changing the list and restart it
 * afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillController : MonoBehaviour
{
    /// <summary>
    /// While set, Stop and Refresh return early and the loop is left in its current state.
    /// </summary>
    public bool Locked;

    [SerializeField] private bool startOn = true;

    private readonly List<BaseSkill> activeSkills = new List<BaseSkill>();

    private Coroutine runningCoroutine;
    private GraphicsContainer graphicContainer;
    /// <summary>
    /// The time the current skill's wait ends. A soft refresh uses it to keep the remaining wait.
    /// </summary>
    private float nextTime;

    public Action OnStop;
    public Action<bool> OnRefresh;

    private void Awake()
    {
        graphicContainer = gameObject.GetComponentPlugged<GraphicsContainer>();
    }

    private void Start()
    {
        if (startOn)
        {
            runningCoroutine = StartCoroutine(SkillLoop());
        }
    }

    public void Stop()
    {
        if (Locked) return;

        if (runningCoroutine != null)
        {
            StopCoroutine(runningCoroutine);
        }

        graphicContainer?.StopAttack();

        OnStop?.Invoke();
    }

    public void Refresh(bool hardRefresh = true)
    {
        // StartCoroutine cannot run on an inactive object, so an inactive controller is not
        // refreshed.
        if (Locked || !gameObject.activeSelf) return;

        if (runningCoroutine != null)
        {
            StopCoroutine(runningCoroutine);
        }
        runningCoroutine = StartCoroutine(SkillLoop(hardRefresh));

        graphicContainer?.StartAttack();

        OnRefresh?.Invoke(hardRefresh);
    }

    /// <summary>
    /// Keeps the list in descending priority, with a new skill placed after existing ones of equal
    /// priority. For example, adding 3 to [5,3] gives [5,3,3], and adding 4 gives [5,4,3].
    /// </summary>
    public void RegisterSkill(BaseSkill skill)
    {
        int i;
        for (i = 0; i < activeSkills.Count; i++)
        {
            if (activeSkills[i].Priority < skill.Priority)
                break;
        }

        activeSkills.Insert(i, skill);
    }

    public void RemoveSkill(BaseSkill skill)
    {
        if (runningCoroutine != null && !Locked)
        {
            StopCoroutine(runningCoroutine);
        }

        // The loop is halted before the list changes, because a List throws if it is modified
        // while a foreach over it is resumed.
        Stop();

        activeSkills.Remove(skill);

        Refresh();
    }

    public void RemoveAllSkills()
    {
        if (runningCoroutine != null && !Locked)
        {
            StopCoroutine(runningCoroutine);
        }

        Stop();

        activeSkills.Clear();

        Refresh();
    }

    private IEnumerator SkillLoop(bool hardRefresh = true)
    {
        // The first pass waits one frame.
        yield return null;
        // A soft refresh first finishes the remaining wait: with nextTime 10.5 at time 10, it
        // waits 0.5 seconds.
        if (!hardRefresh && nextTime > Time.time)
            yield return new WaitForSeconds(nextTime - Time.time);
        while (true)
        {
            foreach (var skill in activeSkills)
            {
                if (skill.TrySkill(out var duration))
                {
                    nextTime = Time.time + duration;
                    yield return new WaitForSeconds(duration);
                    // Breaking out sends the next pass back to the highest-priority skill, not to
                    // the next skill in the list.
                    break;
                }
            }

            // When no skill fires, the loop tries again next frame.
            yield return null;
        }
    }
}
