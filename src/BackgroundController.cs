/*
 * Runs the background subscreen as a singleton that survives screen transitions. It can fade the
 * alpha of its first child widget in or out over 0.3 seconds.
 */
using System.Collections;
using Holoville.HOTween;
using UnityEngine;

public class BackgroundController : MySubscreen<BackgroundController>
{
    public static IEnumerator Load()
    {
        return Load(SceneRegistry.Scene.BackgroundSubscreen);
    }

    public override bool DestroyDuringTransition()
    {
        return false;
    }

    protected override bool ShouldDestroyOnTransitionOut()
    {
        return false;
    }

    public override void Awake()
    {
        // A second copy destroys itself before base.Awake runs, so the first instance stays the
        // registered one.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        
        base.Awake();
    }

    public void FadeOut()
    {
        var panel = GetComponentInChildren<UIWidget>();
        // With no child widget there is nothing to fade, so the call returns.
        if (panel == null)
        {
            return;
        }

        HOTween.To(panel, 0.3f, "alpha", 0);
    }

    public void FadeIn()
    {
        var panel = GetComponentInChildren<UIWidget>();
        if (panel == null)
        {
            return;
        }

        HOTween.To(panel, 0.3f, "alpha", 1);
    }
}
