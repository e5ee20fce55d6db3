/*
 * Each test builds GameObjects, attaches one script under test and then drives it with
 * EngineLoop.RunFrame, so that the script's per-frame code runs as it would in a scene. xUnit
 * makes a new instance for every test and calls Dispose after it, so each test begins from a reset
 * EngineLoop. The assertions read the scripts' results straight off transforms, fields, events and
 * cameras.
 */
using System;
using UnityEngine;
using Xunit;

// Scripts of the first commit running on the engine stand-in's frame loop.
public class SceneScriptTests : IDisposable {
    /// <summary>
    /// Runs after every test, so a later test never starts with an earlier test's loop state.
    /// </summary>
    public void Dispose() {
        EngineLoop.Reset();
    }

    [Fact]
    public void FinishedParticleObjectIsDestroyedAtTheEndOfTheFrame() {
        GameObject effect = new GameObject("effect");
        ParticleSystem particles = effect.AddComponent<ParticleSystem>();
        particles.Play();
        effect.AddComponent<MA_DestroyFinishedParticle>();

        // The first frame runs while the particles still play, so the object must survive it.
        EngineLoop.RunFrame();
        Assert.True(effect != null);

        particles.Stop();
        // Unity's overloaded == reports a destroyed object as null, so the still-held reference
        // passes the check once the script has destroyed it.
        EngineLoop.RunFrame();
        Assert.True(effect == null);
    }

    [Fact]
    public void CounteractScaleCancelsTheParentsScale() {
        GameObject parent = new GameObject("parent");
        parent.transform.localScale = new Vector3(2f, 4f, 0.5f);
        GameObject child = new GameObject("child");
        child.transform.parent = parent.transform;
        child.AddComponent<CounteractScale>();

        EngineLoop.RunFrame();

        // Each component is the reciprocal of the parent's: (2, 4, 0.5) gives (0.5, 0.25, 2), and
        // multiplying them back gives a world scale of one.
        Assert.Equal(new Vector3(0.5f, 0.25f, 2f), child.transform.localScale);
        Assert.Equal(Vector3.one, child.transform.lossyScale);
    }

    [Fact]
    public void CounteractScaleFollowsAChangeOnXAlone() {
        GameObject parent = new GameObject("parent");
        GameObject child = new GameObject("child");
        child.transform.parent = parent.transform;
        child.AddComponent<CounteractScale>();
        EngineLoop.RunFrame();

        parent.transform.localScale = new Vector3(4f, 1f, 1f);
        // The parent was at unit scale on the first frame; scaling only x to 4 gives 1/4 = 0.25 on
        // the next, so the script re-reads the parent each frame.
        EngineLoop.RunFrame();

        Assert.Equal(0.25f, child.transform.localScale.x);
    }

    [Fact]
    public void TransitionRequirementHearsOnlyItsOwnTransitionMessage() {
        GameObject go = new GameObject("requirement");
        CinemaSceneTransitionRequirement requirement = go.AddComponent<CinemaSceneTransitionRequirement>();
        requirement.transitionType = CinemaSceneTransitionRequirement.TransitionState.TransitionIn;
        int raised = 0;
        requirement.StatusChanged += sender => raised++;

        go.SendMessage("OnEndTransitionOut");
        Assert.False(requirement.canTrigger);

        // BroadcastMessage also calls the object itself, so the matching message reaches the
        // requirement, and StatusChanged fires once, for this message alone.
        go.BroadcastMessage("OnEndTransitionIn");
        Assert.True(requirement.canTrigger);
        Assert.Equal(1, raised);
    }

    [Fact]
    public void AnchoredObjectSitsOverItsMasterAsSeenThroughTheOtherCamera() {
        Camera masterCamera = new GameObject("master camera").AddComponent<Camera>();
        Camera slaveCamera = new GameObject("slave camera").AddComponent<Camera>();
        slaveCamera.isOrthoGraphic = true;
        slaveCamera.transform.position = new Vector3(100f, 0f, 0f);
        GameObject master = new GameObject("master");
        master.transform.position = new Vector3(1f, 2f, 10f);
        AnchorTransform anchor = new GameObject("slave").AddComponent<AnchorTransform>();
        anchor.masterCamera = masterCamera;
        anchor.slaveCamera = slaveCamera;
        anchor.masterTransform = master.transform;
        anchor.forceDepth = AnchorTransform.DepthMode.Absolute;
        anchor.slaveDepth = 3f;

        EngineLoop.RunFrame();

        Vector3 seenByMaster = masterCamera.WorldToViewportPoint(master.transform.position);
        Vector3 seenBySlave = slaveCamera.WorldToViewportPoint(anchor.transform.position);
        Vector3 expected = new Vector3(seenByMaster.x, seenByMaster.y, 3f);
        // Unity's Vector3 == allows a small tolerance, which absorbs float error from the two
        // projections; the message prints both vectors on failure.
        Assert.True(expected == seenBySlave, expected + " != " + seenBySlave);
    }

    [Fact]
    public void ClipPlayedBackwardsStartsNearItsEnd() {
        Animation animation = new GameObject("animated").AddComponent<Animation>();
        AnimationClip clip = new AnimationClip { name = "open", length = 2f };

        // Called with false the clip sits near its end; called with true it does not.
        animation.PlayReversible(false, clip);
        Assert.True(animation.IsNearEnd(clip));

        animation.PlayReversible(true, clip);
        Assert.False(animation.IsNearEnd(clip));
    }
}
