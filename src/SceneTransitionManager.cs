/*
 * Keeps navigation history as a chain of SceneModel objects headed by currentSceneDM and linked
 * through _previous. PushToScene, PopToScene and PopScene edit that chain, then either start a
 * transition or, while one runs or popups are open, store it as a pending push or pop. Each
 * transition is run by a manager component held in instance. loadLevelAsync moves old scene roots
 * out and loads the new scene additively. Update pumps roots and watches the pending lists that
 * roots clear through FinishedTransitionOut and FinishedTransitionIn, and the completion methods
 * broadcast the remaining phases before ProcessPendingScenes replays queued navigation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class SceneTransitionManager : MonoBehaviour
{
    /// <summary>
    /// Push and Pop load normally. Overlay loads without transitioning old roots out.
    /// loadLevelAsync throws for None and All, and SceneEvent reports only Push and Pop.
    /// </summary>
    public enum Type
    {
        Push = 0,
        Pop,
        Overlay,
        None,
        All
    }

    public delegate IEnumerator TransitionInPrepareDelegate();

    /// <summary>
    /// Chooses whether the loading popup is hidden just before new roots get OnBeginTransitionIn,
    /// or only after every new root has finished transitioning in.
    /// </summary>
    public enum HideLoadingAtOption
    {
        BeforeTransition = 0,
        AfterTransition = 1
    }

    /// <summary>
    /// These message names are broadcast down root hierarchies with DontRequireReceiver, so a
    /// component joins a phase just by defining a method of that name. Out phases run Prepare,
    /// Begin, Pump, End. In phases run Prepare, Warm, Begin, Pump, End.
    /// </summary>
    public const string kPrepareTransitionOut = "OnPrepareTransitionOut";
    public const string kBeginTransitionOut = "OnBeginTransitionOut";
    public const string kPrepareTransitionIn = "OnPrepareTransitionIn";
    public const string kPumpTransition = "PumpTransitions";
    public const string kEndTransitionOut = "OnEndTransitionOut";
    public const string kWarmTransitionIn = "OnWarmTransitionIn";
    public const string kBeginTransitionIn = "OnBeginTransitionIn";
    public const string kEndTransitionIn = "OnEndTransitionIn";

    /// <summary>
    /// Applied to Time.timeScale for the length of a transition, and reset to 1 at its end, only
    /// when it differs from 1.
    /// </summary>
    static private float kTransitionTimescale = 1.0f;

    // LoadingPopup behaviour
    static public HideLoadingAtOption HideLoadingWhen = HideLoadingAtOption.BeforeTransition;

    /// <summary>
    /// Set while a transition runs, from GotoScene or RegisterSceneRoot until AllTransitionInDone,
    /// so it doubles as the busy flag checked before starting navigation.
    /// </summary>
    static private SceneTransitionManager instance = null;
    
    // Static state across scene transitions
    static private SceneRegistry.Scene[] cleanAfterScenes = new SceneRegistry.Scene[0];
    static private SceneRegistry.Scene[] interruptibleScenes = new SceneRegistry.Scene[0];
    static private SceneRegistry.Scene[] forgettableScenes = new SceneRegistry.Scene[0];
    /// <summary>
    /// Filled through the TransitionInPrepare event and emptied when transition in starts, so each
    /// handler runs for one transition only.
    /// </summary>
    static private List<TransitionInPrepareDelegate> transitionInPrepareHandlers = new List<TransitionInPrepareDelegate>();
    /// <summary>
    /// Holds navigation asked for while busy. A pending pop takes precedence over a pending push in
    /// ProcessPendingScenes, and a later request of the same kind overwrites an earlier one.
    /// </summary>
    static private SceneModel pendingPopScene = null;
    static private SceneModel pendingPushScene = null;
    static private Type pendingPushType = SceneTransitionManager.Type.Push;
    /// <summary>
    /// Head of the history chain; each model's _previous points to the scene it was entered from.
    /// </summary>
    static private SceneModel currentSceneDM = null;

    // Coroutine state
    bool sceneLoaded = false;
    /// <summary>
    /// Guards AllTransitionOutDone so it starts only once; it also decides which of
    /// FinishedTransitionOut and FinishedTransitionIn is accepted.
    /// </summary>
    bool startedTransitionIn = false;
    Type transitionType = Type.Push;
    /// <summary>
    /// Number of lightmaps present before the new scene loads; AllTransitionOutDone drops that many
    /// from the front of the lightmap list.
    /// </summary>
    int lightmapTransitionOutCount = 0;
    /// <summary>
    /// The all lists keep every root for the final broadcasts. The pending lists shrink as roots
    /// report finished or are destroyed, and an empty pending list marks a finished phase.
    /// </summary>
    List<SceneControllerBase> allOldSceneRoots = new List<SceneControllerBase>();
    List<SceneControllerBase> pendingOldSceneRoots = new List<SceneControllerBase>();
    List<SceneControllerBase> allNewSceneRoots = new List<SceneControllerBase>();
    List<SceneControllerBase> pendingNewSceneRoots = new List<SceneControllerBase>();

    /// <summary>
    /// Id returned by LoadingPopupManager.Show and passed back to Hide at the moment chosen by
    /// HideLoadingWhen.
    /// </summary>
    int loadingPopupId = 0;
    /// <summary>
    /// Scene being left, kept so CleanMemoryIfNeeded can be given it after the transition; _NULL
    /// when there was none.
    /// </summary>
    SceneRegistry.Scene outScene;

    /// <summary>
    /// Handlers are stored only while instance is set, so adding one outside a transition has no
    /// effect. Each handler's coroutine must finish before new roots begin transitioning in.
    /// </summary>
    static public event TransitionInPrepareDelegate TransitionInPrepare
    {
        add
        {
            if (instance != null)
            {
                transitionInPrepareHandlers.Add(value);
            }
        }

        remove
        {
            transitionInPrepareHandlers.Remove(value);
        }
    }

    /// <summary>
    /// Swaps in a new model for the current scene without navigating, keeping the old model's
    /// history link and scene. With no current model, the scene is parsed from the loaded level
    /// name and the new model has no history.
    /// </summary>
    static public void ReplaceCurrentSceneModel(SceneModel newModel)
    {
        if (currentSceneDM != null)
        {
            newModel._previous = currentSceneDM._previous;
            newModel._scene = currentSceneDM._scene;
        }
        else
        {
            newModel._scene = (SceneRegistry.Scene) ParseUtility.ParseEnum(typeof (SceneRegistry.Scene), Application.loadedLevelName);
        }

        currentSceneDM = newModel;
    }

    static public bool IsTransitioning()
    {
        return instance != null;
    }

    /// <summary>
    /// Drops everything behind the current scene, so a following PopScene goes to
    /// AppConfig.defaultScene unless that is already current.
    /// </summary>
    static public void ClearHistory()
    {
        if (currentSceneDM != null)
            currentSceneDM._previous = null;
    }

    /// <summary>
    /// Runs only with no transition active and no popup open. A pending pop wins, and both pending
    /// slots are cleared either way, so a push queued alongside a pop is discarded.
    /// </summary>
    static public void ProcessPendingScenes()
    {
        if (instance == null && PopupManager.PopupCount == 0)
        {
            if (pendingPopScene != null)
            {
                // Pending pop scene
                SceneRegistry.Scene outScene = currentSceneDM != null ? currentSceneDM._scene : SceneRegistry.Scene._NULL;
                currentSceneDM = pendingPopScene;
                pendingPushScene = null;
                pendingPopScene = null;
                pendingPushType = SceneTransitionManager.Type.Push;
                GotoScene(outScene, currentSceneDM._scene, SceneTransitionManager.Type.Pop);
            }
            else if (pendingPushScene != null)
            {
                // Pending push scene
                SceneRegistry.Scene outScene = currentSceneDM != null ? currentSceneDM._scene : SceneRegistry.Scene._NULL;
                currentSceneDM = pendingPushScene;
                // Copied before pendingPushType is reset to Push below.
                Type transitionType = pendingPushType;
                pendingPushScene = null;
                pendingPopScene = null;
                pendingPushType = SceneTransitionManager.Type.Push;
                GotoScene(outScene, currentSceneDM._scene, transitionType);
            }
        }
    }

    // Keeps reference to previous
    static public void PushToScene(SceneRegistry.Scene scene, SceneModel sceneDM = null, bool keepOnHistory = true)
    {
        Log.Debug("SceneTransitionManager.PushToScene: " + scene);
        MoveToScene(scene, sceneDM, keepOnHistory, SceneTransitionManager.Type.Push, false);
    }

    /// <summary>
    /// Shared path for pushes: scene value 0 maps to AppConfig.defaultScene, and a missing model
    /// becomes a DefaultSceneModel before history is linked.
    /// </summary>
    static private void MoveToScene(SceneRegistry.Scene scene, SceneModel sceneDM, bool keepOnHistory, SceneTransitionManager.Type transitionType, bool isPopup)
    {
        if ((int) scene == 0)
            scene = AppConfig.defaultScene;

        if (sceneDM == null)
            sceneDM = new DefaultSceneModel();

        if (currentSceneDM != null)
            SceneEvent(currentSceneDM._scene.ToString(), scene.ToString(), transitionType);
        
        // We don't store Legal or Boot screen in the history
        if (currentSceneDM != null && IsSceneForgettable(currentSceneDM._scene))
            keepOnHistory = false;

        // With keepOnHistory, the new model is linked behind the current one; otherwise it
        // replaces the current entry by taking its _previous. Example: history A<-B with B
        // current; pushing C kept gives A<-B<-C, and not kept gives A<-C.
        if (currentSceneDM != null)
        {
            if (keepOnHistory)
                RemoveDuplicateScenes(scene, sceneDM);

            sceneDM._previous = keepOnHistory ? currentSceneDM : currentSceneDM._previous;
        }

        sceneDM._scene = scene;

        // isPopup lets navigation go ahead even while popups are open. A blocked request is stored
        // as the pending push and started from ProcessPendingScenes after the running transition.
        if (instance == null && (PopupManager.PopupCount == 0 || isPopup))
        {
            SceneRegistry.Scene outScene = currentSceneDM != null ? currentSceneDM._scene : SceneRegistry.Scene._NULL;
            currentSceneDM = sceneDM;
            GotoScene(outScene, scene, transitionType);
        }
        else
        {
            Log.Debug("SceneTransitionManager.pendingPushScene: " + scene);
            pendingPushScene = sceneDM;
            pendingPushType = transitionType;
        }
    }

    /// <summary>
    /// Walks from the current model back through history, counting entries for the target scene,
    /// and unlinks only the second match. When the new model has a historyRef, a match also needs
    /// an equal historyRef. Example: history A&lt;-B&lt;-C&lt;-B with B current, pushing B. The
    /// current B counts once, the older B is the second match and is removed, which leaves
    /// A&lt;-C&lt;-B before the new B is added.
    /// </summary>
    static private void RemoveDuplicateScenes(SceneRegistry.Scene scene, SceneModel sceneDM)
    {
        if (currentSceneDM == null)
            return;

        SceneModel previous = null, current = currentSceneDM;
        
        int count = 0;

        while (current != null)
        {
            bool sceneMatch = current._scene == scene;

            // Check if the history ref matches up, making sure we're not clearing entirely different history.
            if (sceneMatch && sceneDM.historyRef != null && !sceneDM.historyRef.Equals(current.historyRef))
                sceneMatch = false;

            if (sceneMatch)
            {
                count++;

                // only remove one references at most, since history is naturally fine
                // otherwise. Also skips current.
                if (count == 2)
                {
                    Log.Warning("Found it!");

                    // previous is always set here, because the first match was seen on an earlier
                    // step.
                    previous._previous = current._previous;
                    break;
                }
            }

            previous = current;
            current = current._previous;
        }
    }

    /// <summary>
    /// Returns true when a pop was started or queued: to the previous scene if there is one,
    /// otherwise to the default scene. Returns false when already on the default scene with no
    /// history.
    /// </summary>
    static public bool PopScene()
    {
        if (currentSceneDM != null && currentSceneDM._previous != null)
        {
            // We had a previous
            PopToScene(currentSceneDM._previous._scene);
            return true;
        }
        else if (currentSceneDM == null || currentSceneDM._scene != AppConfig.defaultScene)
        {
            // They were on some new entry scene (they might have popped too far)
            PopToScene(AppConfig.defaultScene);
            return true;
        }
        else
        {
            // They're on the default scene, ignore
            return false;
        }
    }

    static public void PopToScene(SceneRegistry.Scene scene)
    {
        PopToScene(scene, null);
    }
    
    /// <summary>
    /// Makes the nearest older model of the target scene current, dropping everything newer. If the
    /// scene is not in history, a fresh DefaultSceneModel with no history is used instead.
    /// </summary>
    static public void PopToScene(SceneRegistry.Scene scene, SceneModel replacementDataModel)
    {
        Log.Debug("SceneTransitionManager.PopToScene: " + scene);
        // Find previously stored data model for the target scene and replace the state
        if ((int) scene == 0)
            scene = AppConfig.defaultScene;

        if (currentSceneDM != null) {
            SceneEvent (currentSceneDM._scene.ToString(), scene.ToString(), SceneTransitionManager.Type.Pop);
        }

        SceneModel destinationScene = null;

        if (currentSceneDM != null)
        {
            SceneModel model = currentSceneDM;
            // Advancing inside the condition skips currentSceneDM itself, so popping to the
            // current scene finds an older copy or none.
            while ((model = model._previous) != null)
            {
                if (model._scene == scene)
                {
                    destinationScene = model;
                    break;
                }
            }
        }

        if (destinationScene == null)
        {
            Log.Warning("SceneTransitionManager.PopToScene: SceneRegistry {0} was not found on the Stack.", scene);
            destinationScene = new SceneTransitionManager.DefaultSceneModel();
            destinationScene._scene = scene;
        }

        // A replacement model takes over the destination's place in history and its scene, and the
        // stored destination model's data is discarded.
        if (replacementDataModel != null)
        {
            replacementDataModel._previous = destinationScene._previous;
            replacementDataModel._scene = scene;
            destinationScene = replacementDataModel;
        }

		// Unlike MoveToScene, this never goes ahead while popups are open. A blocked pop becomes
		// pendingPopScene, which ProcessPendingScenes prefers over any pending push.
		if (instance == null && PopupManager.PopupCount == 0)
        {
            SceneRegistry.Scene outScene = currentSceneDM != null ? currentSceneDM._scene : SceneRegistry.Scene._NULL;
            currentSceneDM = destinationScene;
            Log.Debug("SceneTransitionManager.PopToScene->GoToScene: " + scene);
            GotoScene(outScene, scene, SceneTransitionManager.Type.Pop);
        }
        else
        {
            Log.Debug("SceneTransitionManager.PopToScene->pendingPopScene: " + scene);
            pendingPopScene = destinationScene;
        }
    }

    /// <summary>
    /// Throws if a transition is already running; callers in this class test instance first and
    /// queue the request instead.
    /// </summary>
    static private void GotoScene(SceneRegistry.Scene outScene, SceneRegistry.Scene inScene, SceneTransitionManager.Type type)
    {
        if (instance != null)
            throw new Exception("SceneRegistry transition already taking place");

        if (kTransitionTimescale != 1.0f)
        {
            Time.timeScale = kTransitionTimescale;
        }

        NewManager();

        instance.outScene = outScene;

        Log.Info("GotoScene: outScene: {0}, inScene: {1}, navigation: {2}", outScene, inScene, GetNavigationHistory());

        // Paired with StopBlockingInput in AllTransitionInDone, so input stays blocked for the
        // whole transition.
        UICamera.StartBlockingInput();

        // Start transitions out

        instance.transitionType = type;
        // The type is stored before the load starts because RegisterSceneRoot reads it for the new
        // roots' OnPrepareTransitionIn.
        instance.StartCoroutine(instance.loadLevelAsync(inScene));
    }

    static private void NewManager()
    {
        if (instance != null)
        {
            return;
        }

        GameObject go = new GameObject("SceneTransitionManager");
        instance = go.AddComponent<SceneTransitionManager>();
    }

    /// <summary>
    /// Builds a trail oldest first. Example: history A&lt;-B&lt;-C with C current gives
    /// "A-&gt;B-&gt;C". Returns empty when there is no current model.
    /// </summary>
    static private string GetNavigationHistory()
    {
        SceneModel sceneDM = currentSceneDM;

        if (sceneDM == null)
            return string.Empty;

        List<string> scenes = new List<string>();

        scenes.Add(sceneDM._scene.ToString());

        while((sceneDM = sceneDM._previous) != null)
        {
            scenes.Add(sceneDM._scene.ToString());
        }

        scenes.Reverse();

        string[] allScenes = new string[scenes.Count];
        scenes.CopyTo(allScenes);

        return String.Join("->", allScenes);
    }

    /// <summary>
    /// Unlike GetNavigationHistory, this lists the current scene first, so the same history gives
    /// [C, B, A]; the list is empty with no current model.
    /// </summary>
    static public List<SceneRegistry.Scene> GetNavigationStack()
    {
        List<SceneRegistry.Scene> scenes = new List<SceneRegistry.Scene>();

        SceneModel sceneDM = currentSceneDM;
        if (sceneDM != null)
        {
            scenes.Add(sceneDM._scene);
            while ((sceneDM = sceneDM._previous) != null)
            {
                scenes.Add(sceneDM._scene);
            }
        }

        return scenes;
    }

    /// <summary>
    /// Each root of a newly loaded scene calls this to join the transition in. The root receives
    /// OnPrepareTransitionIn and is waited on until FinishedTransitionIn. The returned current
    /// model is the data for the scene being entered.
    /// </summary>
    static public SceneModel RegisterSceneRoot(SceneControllerBase o)
    {
        // With no manager running, one is created already marked loaded and with no old roots, so
        // the next Update goes straight to AllTransitionOutDone; history restarts with a fresh
        // DefaultSceneModel.
        if (!instance)
        {
            // On first round of coroutines at game startup

            currentSceneDM = new DefaultSceneModel();
            NewManager();
            instance.sceneLoaded = true;
            instance.transitionType = Type.Push;

            if (kTransitionTimescale != 1.0f)
            {
                Time.timeScale = kTransitionTimescale;
            }

            UICamera.StartBlockingInput();
        }

        instance.allNewSceneRoots.Add(o);
        instance.pendingNewSceneRoots.Add(o);
        o.gameObject.BroadcastMessage(kPrepareTransitionIn, instance.transitionType, SendMessageOptions.DontRequireReceiver);
        return currentSceneDM;
    }

    /// <summary>
    /// Runs the out half of a transition and the load. It shows the loading popup, tells old roots
    /// to prepare and begin transitioning out, waits until pendingOldSceneRoots is empty, then
    /// loads the scene additively.
    /// </summary>
    private IEnumerator loadLevelAsync(SceneRegistry.Scene scene)
    {
        Type transitionType = this.transitionType;

        switch (this.transitionType)
        {
            case Type.Pop:
                break;

            case Type.Push:
                break;

            // As None, an overlay skips collecting old roots and keeps all lightmaps, while the
            // instance field still says Overlay for the new roots.
            case Type.Overlay:
                transitionType = Type.None;
                break;

            // None and All are rejected; Overlay is the only way to load without a transition out.
            default:
                throw new Exception("Invalid transition type");
        }

        // Load above loading screen
        if (SceneRegistry.ShowLoadingImmediately(scene))
        {
            loadingPopupId = LoadingPopupManager.Show();
            // Yields one frame so the popup can appear before work continues.
            yield return 0;
        }

        // Make sure there's at least one frame of the loading screen
        if (SceneRegistry.WaitForOldSceneBeforeNextLoads(scene))
        {
            Log.Debug("SceneTransitionManager: Wait for previous scene transition outs to complete. Roots: {0}", string.Join(", ", pendingOldSceneRoots.ConvertAll<string>(it => (it.gameObject.PathName())).ToArray()));
            while (pendingOldSceneRoots != null && pendingOldSceneRoots.Count > 0)
            {
                yield return 0;
            }
            Log.Debug("SceneTransitionManager: Transition out is complete");
        }

        // Show above loading screen if not already up
        if (!SceneRegistry.ShowLoadingImmediately(scene) && !SceneRegistry.WaitForOldSceneBeforeNextLoads(scene))
        {
            // When neither registry flag is set for the scene, the popup is shown here instead.
            loadingPopupId = LoadingPopupManager.Show();
			yield return 0;
        }
        
        if (transitionType != Type.None)
        {
            // Collect all existing SceneRootControllers and send prepare message
            object[] oldSceneRoots = GameObject.FindObjectsOfType(typeof (SceneControllerBase));

            // Every kept root gets OnPrepareTransitionOut, carrying the mapped type, before any
            // root gets OnBeginTransitionOut in the next loop.
            foreach (SceneControllerBase root in oldSceneRoots)
            {
                // Skip if this controller was already destroyed for this transition
                if (root == null)
                    continue;

                // We can ask things to stick around. Typically because they opted to be inside DestroyOnLoad
                if (!root.DestroyDuringTransition())
                {
                    Log.Debug("{0} asks not to be destroyed during transition.", root.gameObject.PathName());
                    continue;
                }

                // Send message
                allOldSceneRoots.Add(root);
                pendingOldSceneRoots.Add(root);
                root.gameObject.BroadcastMessage(kPrepareTransitionOut, transitionType, SendMessageOptions.DontRequireReceiver);
            }

            foreach (SceneControllerBase root in allOldSceneRoots)
            {
                root.gameObject.BroadcastMessage(kBeginTransitionOut, SendMessageOptions.DontRequireReceiver);
            }

            // All current lightmaps will be replaced by this new scene
            lightmapTransitionOutCount = LightmapSettings.lightmaps.Length;
        }
        else
        {
            // With nothing transitioned out, no lightmaps are dropped after the load.
            lightmapTransitionOutCount = 0;
        }

        // Wait one more frame to give OnBeginTransitionOut a chance to kick in.
        yield return 0;

        // Once all of the transition outs are complete, go to loading scene
        while (pendingOldSceneRoots != null && pendingOldSceneRoots.Count > 0)
        {
            yield return 0;
        }

        // realtimeSinceStartup keeps counting when Time.timeScale is changed, so the logged load
        // time is wall-clock time.
        float start = Time.realtimeSinceStartup;
        // Additive loading leaves existing objects in place, including this manager.
        yield return Application.LoadLevelAdditiveAsync(scene.ToString());

        Log.Info("LoadAsync in: {0}ms", (Time.realtimeSinceStartup - start) * 1000.0f);

        // Update waits for this flag together with an empty pending old-root list before starting
        // transition in.
        sceneLoaded = true;
    }

    /// <summary>
    /// Polls each frame: it pumps roots still transitioning and starts each completion step once
    /// its pending list is empty. A list set to null after its phase ends turns that half off.
    /// </summary>
    void Update()
    {
        // Check to see if we're done waiting for static assets for the new level to load
        if (pendingOldSceneRoots != null)
        {
            // Setting startedTransitionIn first keeps AllTransitionOutDone from starting twice,
            // and from then on FinishedTransitionOut throws.
            if (pendingOldSceneRoots.Count == 0 && sceneLoaded && !startedTransitionIn)
            {
                startedTransitionIn = true;
                StartCoroutine(AllTransitionOutDone());
            }
            else
            {
                // Iterates backwards so RemoveAt does not skip entries. A destroyed root compares
                // equal to null and counts as finished.
                for (var index = pendingOldSceneRoots.Count - 1; index >= 0; index--)
                {
                    if (pendingOldSceneRoots[index] == null)
                    {
                        pendingOldSceneRoots.RemoveAt(index);
                        continue;
                    }

                    pendingOldSceneRoots[index].gameObject.BroadcastMessage(kPumpTransition, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

		if( pendingNewSceneRoots != null )
		{
			// New roots are pumped from the moment they register, but completion waits for
			// startedTransitionIn, so transition in cannot end before it has begun.
			if (pendingNewSceneRoots.Count == 0 && sceneLoaded && startedTransitionIn)
			{
				AllTransitionInDone();
			}
            else
            {
                for (var index = pendingNewSceneRoots.Count - 1; index >= 0; index--)
                {
                    if (pendingNewSceneRoots[index] == null)
                    {
                        pendingNewSceneRoots.RemoveAt(index);
                        continue;
                    }

                    pendingNewSceneRoots[index].gameObject.BroadcastMessage(kPumpTransition, SendMessageOptions.DontRequireReceiver);
                }
			}
		}
    }
    
    /// <summary>
    /// An old root calls this when its out animation is done; removing it from the pending list is
    /// what lets Update move on. Removing a root not in the list has no effect.
    /// </summary>
    static public void FinishedTransitionOut(SceneControllerBase o)
    {
        if (!instance)
        {
            Log.Warning("Not transitioning");
            return;
        }

        if (instance.startedTransitionIn)
        {
            throw new Exception("FinishedTransitionOut before starting transition in");
        }

        instance.pendingOldSceneRoots.Remove(o);
    }

    /// <summary>
    /// Finishes the out phase and prepares the in phase in order: final out messages, release of
    /// the old-root lists, a low-memory message, activation and warming of new roots, and lightmap
    /// re-indexing. Then come the prepare handlers, and last OnBeginTransitionIn.
    /// </summary>
    IEnumerator AllTransitionOutDone()
    {
        foreach (SceneControllerBase o in allOldSceneRoots)
        {
            o.gameObject.BroadcastMessage(kEndTransitionOut, SendMessageOptions.DontRequireReceiver);
        }

        // Nulling these lists switches off Update's first block for the rest of the transition.
        allOldSceneRoots = null;
        pendingOldSceneRoots = null;

        MemoryUtils.SendLowMemoryMessage();

        foreach (SceneControllerBase o in allNewSceneRoots)
        {
            if (o == null)
                continue;
            // New roots are activated only here, after every old root has finished.
            o.gameObject.SetActive(true);
            o.gameObject.BroadcastMessage(kWarmTransitionIn, SendMessageOptions.DontRequireReceiver);
        }

        // all old lightmaps have been removed so the indices to the active lightmap must be decremented
        if (lightmapTransitionOutCount > 0)
        {
            // Example: with 3 old and 2 new lightmaps the list holds 5. The new list keeps entries
            // 3 and 4, and a renderer at index 4 moves to 1.
            int newLightmapCount = LightmapSettings.lightmaps.Length - lightmapTransitionOutCount;
            LightmapData[] lightmaps = new LightmapData[newLightmapCount];
            for (int lightmapIndex = 0; lightmapIndex < newLightmapCount; lightmapIndex++)
            {
                lightmaps[lightmapIndex] = LightmapSettings.lightmaps[lightmapIndex + lightmapTransitionOutCount];
            }
            LightmapSettings.lightmaps = lightmaps;
            foreach (SceneControllerBase o in allNewSceneRoots)
            {
                if (o == null)
                    continue;
                Renderer[] allRenderers = o.transform.GetComponentsInChildren<Renderer>();
                foreach (Renderer cur in allRenderers)
                {
                    // Only indices above 0 that point into the lightmaps are shifted, so renderers at
                    // index 0 and the reserved no-lightmap markers keep theirs.
                    if (cur.lightmapIndex > 0 && cur.lightmapIndex < lightmapTransitionOutCount + newLightmapCount)
                    {
                        cur.lightmapIndex -= lightmapTransitionOutCount;
                    }
                }
            }
            lightmapTransitionOutCount = 0;
        }

        // Wait one more frame for things to settle
        yield return 0;

        // Snapshot then clear, so these handlers run once, and any added while they run are kept
        // for the next transition.
        TransitionInPrepareDelegate[] rawList = transitionInPrepareHandlers.ToArray();
        transitionInPrepareHandlers.Clear();
        Coroutine[] coroutines = new Coroutine[rawList.Length];
        // All handler coroutines start together; the loop below then waits for each in turn, plus
        // one frame per handler.
        for (var i = 0; i < rawList.Length; ++i)
        {
            coroutines[i] = StartCoroutine(rawList[i]());
        }

        foreach (Coroutine c in coroutines)
        {
            yield return c;
            yield return 0;
        }
        
        // Under AfterTransition, the popup is hidden instead in AllTransitionInDone.
        if (HideLoadingWhen == HideLoadingAtOption.BeforeTransition)
        {
            LoadingPopupManager.Hide(loadingPopupId);
        }
        
        foreach (SceneControllerBase o in allNewSceneRoots)
        {
            if (o == null)
                continue;
            o.gameObject.BroadcastMessage(kBeginTransitionIn, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// A new root calls this when its in animation is done; it is accepted only after transition in
    /// has started.
    /// </summary>
    static public void FinishedTransitionIn(SceneControllerBase o)
    {
        if (!instance)
        {
            Log.Warning("Not transitioning");
            return;
        }

        if (!instance.startedTransitionIn)
        {
            throw new Exception("FinishedTransitionIn when already started transition in");
        }

        instance.pendingNewSceneRoots.Remove(o);
    }

    /// <summary>
    /// Final step, reached once through Update. It sends OnEndTransitionIn, destroys the manager
    /// and clears instance before restoring time scale, hiding the popup and unblocking input.
    /// Clearing instance first lets ProcessPendingScenes start the next queued transition.
    /// </summary>
    void AllTransitionInDone()
    {
        foreach (SceneControllerBase o in allNewSceneRoots)
        {
            if (o == null)
                continue;
            o.gameObject.BroadcastMessage(kEndTransitionIn, SendMessageOptions.DontRequireReceiver);
        }

        allNewSceneRoots = null;
        pendingNewSceneRoots = null;

		// Copied before instance is cleared, since CleanMemoryIfNeeded runs afterwards.
		SceneRegistry.Scene outScene = instance.outScene;
        Destroy(gameObject);
        instance = null;

        if (kTransitionTimescale != 1.0f)
        {
            Time.timeScale = 1.0f;
        }
        
        if (HideLoadingWhen == HideLoadingAtOption.AfterTransition)
        {
            LoadingPopupManager.Hide(loadingPopupId);
        }

        UICamera.StopBlockingInput();
        
        // Check to see if we should clean memory now
        if (outScene != SceneRegistry.Scene._NULL)
            CleanMemoryIfNeeded(outScene);

        // Check for pending pop/push scenes and go there
        ProcessPendingScenes();
    }

    static bool IsSceneInterruptible(SceneRegistry.Scene inScene)
    {
        for (int i = 0; i < interruptibleScenes.Length; i++)
        {
            if (inScene == interruptibleScenes[i])
                return true;
        }

        return false;
    }

    /// <summary>
    /// Linear scan of forgettableScenes; MoveToScene uses it so that leaving such a scene does not
    /// keep it in history.
    /// </summary>
    static bool IsSceneForgettable(SceneRegistry.Scene inScene)
    {
        for (int i = 0; i < forgettableScenes.Length; i++)
        {
            if (inScene == forgettableScenes[i])
                return true;
        }

        return false;
    }

    static void CleanMemoryIfNeeded(SceneRegistry.Scene outScene)
    {
        for (int i = 0; i < cleanAfterScenes.Length; i++)
        {
            if (cleanAfterScenes[i] == outScene)
                return;
        }
    }

    /// <summary>
    /// Reports a navigation as a GAME/NAV event with the source scene, the target scene and "push"
    /// or "pop". Other types return without reporting.
    /// </summary>
    public static void SceneEvent(string fromScene, string toScene, Type type)
    {
        string transition = string.Empty;

        switch (type)
        {
            case SceneTransitionManager.Type.Push:
                transition = "push";
                break;

            case SceneTransitionManager.Type.Pop:
                transition = "pop";
                break;

            default:
                return;
        }

		JsonData eventParams = JsonData.JsonDataAsDictionary();
		eventParams["fro"] = fromScene;
		eventParams["to"] = toScene;
		eventParams["transition"] = transition;

		Reporting.Report("GAME", "NAV", eventParams, true);
    }


    /// <summary>
    /// A model with no data of its own, used wherever a caller supplies none and when history has
    /// to restart.
    /// </summary>
    public class DefaultSceneModel : SceneModel
    {
        public DefaultSceneModel()
        {

        }
    }

}
