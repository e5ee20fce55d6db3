/*
 * Sets canTrigger the first time SessionManager's GameInfoUpdated event delivers a GameInfo whose
 * MissionId equals missionId. The subscription lasts from Start to OnDestroy, and the flag is
 * never cleared.
 */
using TaltaDor.Game;
using UnityEngine;

public class CinemaMissionRequirement : CinemaRequirement
{
	public string missionId;

	void Start()
	{
		if (string.IsNullOrEmpty(missionId))
		{
			Log.Error("{0} '{1}' has no mission id.", GetType().Name, name);
		}
		Singleton<SessionManager>.Instance.GameInfoUpdated += HandleGameInfoUpdated;
	}

	void OnDestroy()
	{
		Singleton<SessionManager>.Instance.GameInfoUpdated -= HandleGameInfoUpdated;
	}

	void HandleGameInfoUpdated(GameInfo gameInfo)
	{
		if (canTrigger)
		{
			return;  // I can't be more triggery :)
		}

		if (gameInfo.MissionId == missionId)
		{
			canTrigger = true;
		}
	}
}
