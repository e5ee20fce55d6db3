using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Root of a scene. It drives its SceneTransition children through the prepare, begin and end
/// stages for both In and Out.
/// </summary>
public class SceneControllerBase : MonoBehaviour
{
	protected SceneModel sceneModel;
	protected bool isPopup = false;

	List<SceneTransition> pendingTransitions = null;

    List<Coroutine> waitingToLoad = new List<Coroutine>();
    


    public virtual void Awake()
	{
		// Makes sure the startup manager exists before the scene registers.
		Singleton<StartupManager>.Instantiate();
		// The registered model goes through SetOriginalModel so subclasses can substitute a
		// default model.
		SetOriginalModel(SceneTransitionManager.RegisterSceneRoot(this));
	}

    protected virtual void SetOriginalModel(SceneModel sceneModel)
    {
        SetModel(sceneModel);
    }
    
    protected virtual void SetModel(SceneModel sceneModel)
    {
        this.sceneModel = sceneModel;
    }

    protected void ReplaceModel(SceneModel newModel)
    {
        SceneTransitionManager.ReplaceCurrentSceneModel(newModel);
    }

    // If you have a coroutine that is loading this scene, we can yield while waiting for that to finish
    public void StartLoading(IEnumerator theCoroutine)
    {
        // The coroutine always starts at once, whether or not the transition will wait for it.
        Coroutine runningCoroutine = StartCoroutine(theCoroutine);
        
        // This how we disable this functionality when the system is non-functioanl
        if(waitingToLoad != null)
        {
            // If this is our first time, subscribe to the TransitionIn cascade
            if(waitingToLoad.Count == 0)
            {
                // The first loader subscribes WaitForLoadingToFinish, so the TransitionIn prepare
                // stage yields until the loaders finish.
                SceneTransitionManager.TransitionInPrepare += WaitForLoadingToFinish;
            }

            waitingToLoad.Add(runningCoroutine);
        }
    }

    IEnumerator WaitForLoadingToFinish()
    {
        if(waitingToLoad == null)
            yield break;

        Coroutine[] waitList = waitingToLoad.ToArray();

        waitingToLoad.Clear();
        // Once the wait has begun, the list is null. Later StartLoading calls still run their
        // coroutines, but nothing waits for them.
        waitingToLoad = null;

        foreach(Coroutine c in waitList)
        {
            // Yielding on each Coroutine waits for it to complete, so the total wait equals the
            // slowest loader.
            yield return c;
        }
    }

    // Easily broadcast to all scenes
    public static void Broadcast(string methodName, object parameter)
    {
        // FindObjectsOfType returns only active objects, so inactive scenes get no message.
        SceneControllerBase[] scenes = FindObjectsOfType(typeof(SceneControllerBase)) as SceneControllerBase[];
        foreach(SceneControllerBase scene in scenes) scene.BroadcastMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
    }
    public static void Broadcast(string methodName)
    {
        SceneControllerBase[] scenes = FindObjectsOfType(typeof(SceneControllerBase)) as SceneControllerBase[];
        foreach(SceneControllerBase scene in scenes) scene.BroadcastMessage(methodName, SendMessageOptions.DontRequireReceiver);
    }


    // API for destroying the scene during the Transition [ not after ]
    public virtual bool DestroyDuringTransition() { return true; }

	// -----------------------
	// Transition Notification
	// -----------------------

    // Find all the SceneTransition components that claim this type and direction
    List<SceneTransition> FindChildSceneTransitions(SceneTransitionManager.Type type, SceneTransition.Direction direction)
	{
        // Includes inactive children. Each match is told its root so it can report back through
        // TransitionDone.
        SceneTransition[] local = gameObject.GetComponentsInChildren<SceneTransition>(true);
        
        List<SceneTransition> result = new List<SceneTransition>();
        foreach(SceneTransition l in local) 
        {
			if(l.ShouldUseTransition(type, direction))
			{
				l.SetSceneRoot(this);
				result.Add(l);
			}
		}
        return result;
    }
    
    // Simple wrapper to start SceneTransition
    public virtual void OnPrepareTransitionIn(SceneTransitionManager.Type type)
    {
        // A second prepare while transitions are pending is ignored.
        if(pendingTransitions != null)
            Log.Warning("Double OnPrepareTransitionIn");
        else
            OnPrepareTransition(type, SceneTransition.Direction.In);
    }

    // Forward the rest of these
    public virtual void OnPrepareTransitionOut(SceneTransitionManager.Type type) { OnPrepareTransition(type, SceneTransition.Direction.Out); }
    
    void OnPrepareTransition(SceneTransitionManager.Type type, SceneTransition.Direction direction) 
    {
        pendingTransitions = FindChildSceneTransitions(type, direction);
        
        // Start all the transitions
        foreach(SceneTransition transition in pendingTransitions) 
        { 
            transition.SetDirection(direction);
            transition.PrepareTransition();
        }
    }

    // We know the level after this one, so start the General Transition ASAP
    public virtual void OnBeginTransitionIn()
    {
        // A begin without a prior prepare is treated as a Push.
        if(pendingTransitions == null)
            OnPrepareTransitionIn(SceneTransitionManager.Type.Push);
            
        OnBeginTransition(SceneTransition.Direction.In);
    }
    public virtual void OnBeginTransitionOut() { OnBeginTransition(SceneTransition.Direction.Out); }
    
    void OnBeginTransition(SceneTransition.Direction direction)
    {
        // Iterates a copy because BeginTransition may call TransitionDone, which removes entries
        // or nulls the list.
        SceneTransition[] t = pendingTransitions.ToArray();
        
        foreach(SceneTransition transition in t) transition.BeginTransition();

        // Re-checked for null because a transition may already have completed everything during
        // BeginTransition. With no matching transitions, the stage finishes immediately.
        if(pendingTransitions != null && pendingTransitions.Count == 0) AllTransitionsDone(direction);
    }

    // We've completed the transition, now display the Warm and General Graphics
    public virtual void OnEndTransitionIn()
    {
        // Ends any transitions still pending. Normally none are left, because AllTransitionsDone
        // clears the list.
        if(pendingTransitions != null)
        {
            foreach(SceneTransition transition in pendingTransitions) 
                transition.EndTransition();
        }
        
        pendingTransitions = null;
    }
    protected virtual bool ShouldDestroyOnTransitionOut()
    {
        return true;
    }
    
    // Called by SceneTransition when it is done with a transition ( and the other transitions are complete ), destroy ourselves off the screen
    public virtual void OnEndTransitionOut() 
    { 
        if(pendingTransitions != null)
        {
            foreach(SceneTransition transition in pendingTransitions) 
                transition.EndTransition();
        }
        pendingTransitions = null;

        if (ShouldDestroyOnTransitionOut())
        {
            Destroy(gameObject);
        }
    }
    
    // We have finished this stage of transition. If we are done, send to SceneTransitionManager
    public void TransitionDone(SceneTransition o) 
    { 
        if(pendingTransitions == null || pendingTransitions == null) 
            return;
        
        // The stage completes when the last pending transition reports, using that transition's
        // direction.
        pendingTransitions.Remove(o);
        
        if(pendingTransitions.Count == 0) 
            AllTransitionsDone(o.GetDirection());
    }

    // Make the transition
    protected void AllTransitionsDone(SceneTransition.Direction direction)
    {
        switch(direction)
        {
            case SceneTransition.Direction.In: SceneTransitionManager.FinishedTransitionIn(this); break;
            case SceneTransition.Direction.Out: SceneTransitionManager.FinishedTransitionOut(this); break;
        }
        
        // Clearing the list marks that no transition is in progress, so the next
        // OnPrepareTransitionIn is accepted.
        pendingTransitions = null;
    }

    // Dealing with the Back Button
    public virtual void OnBackButton()
    {
        // The quit prompt appears only when no popup is open and there is no scene to pop.
        if(PopupManager.PopupCount == 0 && !SceneTransitionManager.PopScene())
        {
            BackButton.ConfirmQuitApplication();
        }
    }

    // Dealing with the Home button
    public virtual void OnHomeButton() { if(PopupManager.PopupCount == 0) SceneTransitionManager.PopToScene(SceneRegistry.Scene.Default); }
}
