using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Sulscreens are reusable scenes - typically popups - used across other scenes.
///
/// To use:
/// 1. go to config/SceneRegistry.json and add your scene to the list specifying
///    that it should be Additive and where it is located in UI/Popup folders.
/// 2. create a Subscreen scene and controller to handle it's logic
/// </summary>
public class Subscreen<T> : SceneControllerBase where T:class
{
	public static T Instance
	{
		get
		{
            // Looks the instance up in DependencyRegistry, so it is found only between Awake and
            // OnDestroy.
            return DependencyRegistry.Find<T>();
		}
	}

    public static IEnumerator Load(SceneRegistry.Scene scene)
    {
        // Additive load; the extra frame lets the loaded scene's Awake register before the caller
        // continues.
        yield return Application.LoadLevelAdditiveAsync(scene.ToString());
        yield return 0;
    }

    public override void Awake()
    {
        // SCENE SUBSCREENS CAN ONLY REQUIRE SINGLETONS THAT ARE ALREADY IN MEMORY AND DON'T HAVE TO INSTANTIATE IT.
        // Very important, otherwise every subscreen created on the fly would cause main scene singletons to create
        // unnecessary copies of themself.
        Singleton<StartupManager>.Instantiate();

        // Registration makes the subscreen reachable through Instance; OnDestroy must remove it.
        DependencyRegistry.Add(this);
    }

    public virtual void OnDestroy()
    {
        DependencyRegistry.Remove(this);
    }
}
