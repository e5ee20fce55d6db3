using UnityEngine;
using TaltaDor.DataModel;

/// <summary>
/// Plays the character model's animations through its Animator: skills by their ModelAnim
/// trigger, running and death as states, reactions and poses as triggers. Does nothing until
/// Initialize finds the model's Animator.
/// </summary>
public class EntityAnimController : MonoBehaviour
{
    public static readonly string runningId = "running";
    private static readonly string deadId = "dead";

    private Animator animator;

    /// <summary>Finds the Animator of the model that has just been delivered.</summary>
    public void Initialize()
    {
        animator = GetComponentInChildren<Animator>();
    }

    /// <summary>Back to standing idle, as a newly spawned or reused model.</summary>
    public void Restart()
    {
        SetDead(false);
        SetRunning(false);
    }

    public void PlayAnimation(Skill skill)
    {
        if (!string.IsNullOrEmpty(skill.ModelAnim))
        {
            Trigger(skill.ModelAnim);
        }
    }

    public void SetRunning(bool running)
    {
        if (animator == null)
        {
            return;
        }
        if (running)
        {
            animator.SetTrigger("start_run");
        }
        animator.SetBool(runningId, running);
    }

    public void SetDead(bool dead)
    {
        if (animator != null)
        {
            animator.SetBool(deadId, dead);
        }
    }

    public void SetHitReact()
    {
        Trigger("hit_react");
    }

    public void SetKnockback()
    {
        Trigger("knockback");
    }

    public void SetSwapOut()
    {
        Trigger("swap_out");
    }

    public void SetVictory()
    {
        Trigger("victory");
    }

    public void SetFailure()
    {
        Trigger("failure");
    }

    private void Trigger(string name)
    {
        if (animator != null)
        {
            animator.SetTrigger(name);
        }
    }
}
