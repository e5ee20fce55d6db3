/*
 * Extension methods that set an Animation's state for a clip to full weight and start it either
 * forwards from time 0 or backwards from the clip's end.
 */
using UnityEngine;

public static class localExtensions {
	public static void PlayClipForwards (this Animation animComponent, AnimationClip clip) {
		// Returns without change if the component has no state with the clip's name.
		AnimationState state = animComponent[clip.name];
		if (state == null) {
			return;
		}
		
		state.enabled = true;
		state.weight = 1.0f;
		state.time = 0f;
		state.speed = 1f;
	}
	
	public static void PlayClipBackwards (this Animation animComponent, AnimationClip clip) {
		AnimationState state = animComponent[clip.name];
		if (state == null) {
			return;
		}
		
		state.enabled = true;
		state.weight = 1.0f;
		state.time = clip.length;
		state.speed = -1f;
	}
}
