using UnityEngine;

public static class AnimExtensions
{
	public static void AddClip(this Animation animComponent, AnimationClip clip)
	{
		// Adds the clip only when no state of that name exists, so a different clip with the same
		// name is never added.
		if (animComponent[clip.name] == null)
			animComponent.AddClip(clip, clip.name);
	}

	public static void Play(this Animation animComponent, AnimationClip clip, PlayMode mode = PlayMode.StopSameLayer)
	{
		AddClip(animComponent, clip);
		animComponent.Play(clip.name, mode);
	}

	// Play clip from beginning or end (true for beginning)
	// The clip doesn't have to be the one active on the Animation component!
	public static void PlayReversible(this Animation animComponent, bool forward, AnimationClip clip = null)
	{
		if (clip == null)
			clip = animComponent.clip;
		if (clip == null)
			return;

		AddClip(animComponent, clip);

		var state = animComponent[clip.name];
		state.enabled = true;
		state.weight = 1;
		// Starts just before the end so playing backwards begins on the last frame instead of
		// wrapping.
		state.time = forward ? 0 : clip.length - float.Epsilon;
		state.speed = forward ? 1 : -1;
	}

	// Get whether the clip is closer to the end or the beginning (true for end)
	public static bool IsNearEnd(this Animation animComponent, AnimationClip clip = null)
	{
		if (clip == null)
			clip = animComponent.clip;
		if (clip == null)
			return false;

		var state = animComponent[clip.name];
		if (state == null)
			return false;

		// True from the halfway point on; for a 2 s clip, a time of 1 s counts as near the end.
		return state.time >= clip.length * 0.5f;
	}

	public static void Pause(this Animation animComponent, AnimationClip clip = null)
	{
		if (clip == null)
			clip = animComponent.clip;
		if (clip == null)
			return;

		var state = animComponent[clip.name];
		// Disabling the state freezes it at its current time, so PlayReversible or re-enabling
		// resumes from there.
		state.enabled = false;
	}

	public static void GotoStart(this Animation animComponent, AnimationClip clip = null)
	{
		PlayReversible(animComponent, true, clip);
		// Sample applies the pose at once before Stop, so the object holds that pose without the
		// clip playing.
		animComponent.Sample();
		animComponent.Stop();
	}

	public static void GotoEnd(this Animation animComponent, AnimationClip clip = null)
	{
		PlayReversible(animComponent, false, clip);
		animComponent.Sample();
		animComponent.Stop();
	}

	public static void PlayScaledClipForSeconds(this Animation animComponent, AnimationClip clip, float seconds)
	{
		// Avoids dividing by zero; with a 2 s clip and 0.5 s the speed becomes 4.
		if (seconds == 0)
			return;

		// The clip must already be on the component or this state is null.
		var state = animComponent[clip.name];
		state.enabled = true;
		state.weight = 1;
		state.time = 0;
		state.speed = (clip.length / seconds);
	}

	public static void PlayTrimmedClipForSeconds(this Animation animComponent, AnimationClip clip, float seconds)
	{
		var state = animComponent[clip.name];
		state.enabled = true;
		state.weight = 1;
		// Skips to the last given seconds of the clip at its current speed; with a 3 s clip and 1
		// s, it starts at 2 s. Seconds above the length give a negative time.
		state.time = clip.length - seconds;
	}

	public static bool WillLoop(this Animation animComponent)
	{
		// First check if the main wrap mode is a looping one
		switch (animComponent.wrapMode)
		{
			case WrapMode.PingPong:
			case WrapMode.Loop:
				return true;

			// Only with Default does each clip's own wrap mode apply; any other component mode
			// means no loop.
			case WrapMode.Default:
				// If main wrap mode is default, check the wrap mode of each animation state, if any is looping return true
				foreach (AnimationState state in animComponent)
				{
					if (!state.enabled)
						continue;

					AnimationClip clip = state.clip;
					if (clip != null)
					{
						switch (clip.wrapMode)
						{
							case WrapMode.PingPong:
							case WrapMode.Loop:
								return true;
						}
					}
				}
				break;
		}

		return false;
	}
}
