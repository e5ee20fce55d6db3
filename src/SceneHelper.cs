using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene moves for the screens: pushes go through SceneTransitionManager; DoTransitionIn and
/// DoTransitionOut play the SceneTransitions under a few objects without a scene change, showing
/// the objects before theirs play in and hiding them after theirs have played out; FindScene
/// and AddReference find and load the asset bundle that holds a subscreen's scene.
/// </summary>
public static class SceneHelper
{
	/// <summary>
	/// Folders of the asset bundles that hold scenes (the data model's sceneSearchPaths setting).
	/// </summary>
	public static string[] searchPaths;

	public static void PushToScene(SceneRegistry.Scene scene, SceneModel sceneModel = null, bool keepOnHistory = true)
	{
		SceneTransitionManager.PushToScene(scene, sceneModel, keepOnHistory);
	}

	/// <summary>
	/// Pushes the scene and runs after once the move has ended on it, whether it started at once or
	/// waited for a transition or a popup.
	/// </summary>
	public static void PushToSceneAndDo(SceneRegistry.Scene scene, Action after)
	{
		PushToScene(scene);
		if (after != null)
		{
			// The push stands for the default scene when given scene zero.
			if ((int) scene == 0)
				scene = AppConfig.defaultScene;
			Singleton<GameQueue>.Instance.StartCoroutine(DoWhenShown(scene, after));
		}
	}

	static IEnumerator DoWhenShown(SceneRegistry.Scene scene, Action after)
	{
		// A move that waits for a popup starts only once the popup is gone.
		List<SceneRegistry.Scene> stack;
		do
		{
			yield return 0;
			stack = SceneTransitionManager.GetNavigationStack();
		}
		while (SceneTransitionManager.IsTransitioning() || PopupManager.PopupCount > 0 || stack.Count == 0 || stack[0] != scene);
		after();
	}

	public static IEnumerator DoTransitionIn(GameObject[] roots, Action done)
	{
		return DoTransition(roots, SceneTransition.Direction.In, done);
	}

	public static IEnumerator DoTransitionOut(GameObject[] roots, Action done)
	{
		return DoTransition(roots, SceneTransition.Direction.Out, done);
	}

	static IEnumerator DoTransition(GameObject[] roots, SceneTransition.Direction direction, Action done)
	{
		List<SceneTransition> playing = new List<SceneTransition>();
		foreach (GameObject root in roots)
		{
			if (direction == SceneTransition.Direction.In)
				root.SetActive(true);
			foreach (SceneTransition transition in root.GetComponentsInChildren<SceneTransition>(true))
			{
				if (transition.ShouldUseTransition(SceneTransitionManager.Type.Push, direction))
				{
					transition.SetSceneRoot(null);
					transition.SetDirection(direction);
					transition.PrepareTransition();
					playing.Add(transition);
				}
			}
		}

		foreach (SceneTransition transition in playing)
		{
			transition.BeginTransition();
		}

		while (playing.Exists(it => it != null && it.IsPlaying()))
		{
			yield return 0;
			foreach (GameObject root in roots)
			{
				root.BroadcastMessage(SceneTransitionManager.kPumpTransition, SendMessageOptions.DontRequireReceiver);
			}
		}

		foreach (SceneTransition transition in playing)
		{
			if (transition != null)
				transition.EndTransition();
		}
		if (direction == SceneTransition.Direction.Out)
		{
			foreach (GameObject root in roots)
			{
				root.SetActive(false);
			}
		}

		if (done != null)
		{
			done();
		}
	}

	/// <summary>
	/// The bundle of the first search path that holds the scene, or an invalid id when the scene is
	/// to be loaded from the build instead.
	/// </summary>
	public static AssetId FindScene(SceneRegistry.Scene scene)
	{
		if (AppConfig.useScenesFromAssetBundles && searchPaths != null)
		{
			foreach (string path in searchPaths)
			{
				AssetId id = string.Format("{0}/{1}.unity", path.NoTrailingSlash(), scene);
				if (Singleton<AssetBundleManager>.Instance.StateForBundle(id) == AssetBundleManager.BundleExistsState.Exists)
				{
					return id;
				}
			}
		}
		return new AssetId();
	}

	/// <summary>
	/// Takes a reference on the scene's bundle and waits until it has loaded or failed; the caller
	/// releases the reference when the scene goes.
	/// </summary>
	public static IEnumerator AddReference(AssetId id)
	{
		if (!id.isValid)
		{
			yield break;
		}

		AssetBundleManager manager = Singleton<AssetBundleManager>.Instance;
		manager.AddReference(id);
		AssetBundle bundle;
		string error;
		while (!manager.GetBundle(id, out bundle, out error))
		{
			yield return 0;
		}
		if (error != null)
		{
			Log.Error("SceneHelper: scene bundle {0} failed: {1}", id, error);
		}
	}
}
