/*
 * Runs Start as a coroutine that finds the scene's MinigameSceneController and polls it every
 * frame until isLoaded is true. It then sets canTrigger once and never clears it.
 */
using System.Collections;
using UnityEngine;

public class CinemaMissionLoadedRequirement : CinemaRequirement
{
	MinigameSceneController mission;

	IEnumerator Start()
	{
		mission = FindObjectOfType<MinigameSceneController>();
		if (mission == null)
		{
			Log.Error("{0} '{1}' can't find {2}. Is this in the CoreGameScene?", GetType().Name, name, typeof(MinigameSceneController).Name);
			yield break;
		}

		while (!mission.isLoaded)
		{
			yield return null;
		}

		Log.Debug("{0} '{1}': mission loaded", GetType().Name, name);
		canTrigger = true;
	}
}
