/*
 * Sets canTrigger when the end-of-transition message matching transitionType arrives. The other
 * message is ignored, and the flag never resets.
 */
using UnityEngine;

public class CinemaSceneTransitionRequirement : CinemaRequirement
{
	public enum TransitionState
	{
		TransitionIn,
		TransitionOut,
	}

	public TransitionState transitionType;

	void OnEndTransitionIn()
	{
		if (transitionType == TransitionState.TransitionIn)
		{
			canTrigger = true;
		}
	}

	void OnEndTransitionOut()
	{
		if (transitionType == TransitionState.TransitionOut)
		{
			canTrigger = true;
		}
	}
}
