using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Adds functionality for scene-specific subscreen bundles to the normal subscreen paradigm.
/// A derived subscreen type will be hooked up to handle push and pop to start and end animations.
/// </summary>
public class MySubscreen<T> : Subscreen<T> where T : MonoBehaviour
{
	public AssetId myAssetId;
	
	/// <summary>
	/// Shared by every caller for type T; non-null only while a load is in flight, which stops
	/// duplicate loads.
	/// </summary>
	static List<Promise<T>> waitingForLoad = null;
	
	/*
	 * \brief Load a subscreen and wait for it to load and initialize.
	 */
	public static IEnumerator Load(SceneRegistry.Scene scene)
	{
		AssetId mySceneBundleId = SceneHelper.FindScene(scene);
		// The bundle reference is taken before loading; it is released in OnDestroy once myAssetId
		// is set.
		yield return GameQueue.Instance.StartCoroutine(SceneHelper.AddReference(mySceneBundleId));		
		yield return GameQueue.Instance.StartCoroutine(Subscreen<T>.Load(scene));
		
		// If the load yields no instance, myAssetId stays unset and the reference taken above is
		// never released.
		if(Instance != null)
		{
			(Instance as MySubscreen<T>).myAssetId = mySceneBundleId;
		}
	}
	
	public static Future<T> WaitForScene(SceneRegistry.Scene scene)
	{
		Promise<T> promise = new Promise<T>();
		T instance = Instance;
		if(instance != null)
		{
			// An already-loaded screen is returned as an immediately succeeded promise.
			return promise.Succeed(instance);
		}
		
		if(waitingForLoad != null)
		{
			// Joins the load already running instead of starting another.
			waitingForLoad.Add(promise);
			return promise;
		}
		
		waitingForLoad = new List<Promise<T>> { promise };
		
		GameQueue.Instance.StartCoroutine(LoadSceneImp(scene));
		
		return promise;
	}
	
	static IEnumerator LoadSceneImp(SceneRegistry.Scene scene)
	{
		// Input stays blocked for the whole load, which also makes back navigation invalid during
		// it.
		UICamera.StartBlockingInput();
		
		int loadId = LoadingPopupManager.Show();
		yield return GameQueue.Instance.StartCoroutine(Load(scene));
		LoadingPopupManager.Hide(loadId);
		
		UICamera.StopBlockingInput();
		
		// The list is detached before the promises succeed, so a callback that asks for the scene
		// again starts from a clean state.
		List<Promise<T>> theList = waitingForLoad;
		waitingForLoad = null;
		if( theList != null )
		{
			foreach(Promise<T> ret in theList)
			{
				// Waiters succeed with Instance even when it is null after a failed load.
				ret.Succeed(Instance);
			}
		}
	}
	
	/*
	 * \brief Wrapper for common subscreen setup.
	 */
	public override void Awake()
	{
        // Checked before base.Awake, so the result tells whether the subscreen was opened directly
        // without a startup manager.
        bool doInitialAction = StartupManager.FindInstance() == null;
		
		base.Awake();
		
		// Do appropriate animations for this subscreen's arrival.
		OnPrepareTransitionIn(SceneTransitionManager.Type.Push);
		
        // A subscreen loaded on its own gets a nav entry once startup finishes, so back navigation
        // still works.
        if (doInitialAction) {
            StartupManager.Instance.Callback(delegate() {
                // Push an empty nav entry that knows how to load this subscreen.
                NavStack.Push(new BaseNavEntry(), true);
            });
        }
	}
	
	public override void OnDestroy() 
	{
		if(myAssetId.isValid)
		{
			AssetBundleManager.Instance.ReleaseReference(myAssetId);
		}
		
		base.OnDestroy();
	}
	
	protected override bool ShouldDestroyOnTransitionOut()
	{
		// The screen is kept and only deactivated by Hide, so going back reuses it without
		// reloading.
		return false;
	}
	
	public virtual bool IsPopValid()
	{
		return true;
	}

    /**
     * \brief Base implementation of NavEntry that knows how to navigate to a brand new instance of this subscreen based on the path.
     */
    public class BaseNavEntry : NavStack.Handler
    {
        public SceneRegistry.Scene myScene;
		
        public virtual void Show(NavStack.Situation situation)
        {
            // Shows the existing instance or loads it first, then activates it and sends OnReady
            // with this entry.
            WaitForScene(myScene).SetDoneProc(delegate(Future<T> result) {
                if (result.value == null)
                {
                    return;
                }
                result.value.gameObject.SetActive(true);
                result.value.gameObject.SendMessage("OnReady", this, SendMessageOptions.DontRequireReceiver);
            });
        }

        public virtual void Hide(NavStack.Situation situation)
        {
            T single = Subscreen<T>.Instance;
            if (single != null)
            {
                single.gameObject.SetActive(false);
            }
        }

        public virtual string Name()
        {
            return typeof(T).Name;
        }

        public virtual void RequestPush()
        {
            NavStack.Push(this, true);
        }
		
		public virtual bool IsPopValid()
		{
			// Back navigation is refused while input is blocked, when the cinema manager disallows
			// the hardware back button, or when the screen itself vetoes it.
			if( UICamera.IsBlockingInput() ) 
			{
				return false;
			}
			
			if( CinemaManager.Instance.allowHardwareBackButton == false )
			{
				return false;
			}
			
			MySubscreen<T> screen = Subscreen<T>.Instance as MySubscreen<T>;
			if( screen != null )
			{
				return screen.IsPopValid();
			}
			
			return true;
		}

        public virtual void RequestPop()
        {
			NavStack.Pop();
        }
    }
}
