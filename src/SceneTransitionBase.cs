using UnityEngine;

/// <summary>
/// A SceneTransition that plays over duration seconds: UpdateTransition gets t from 0 to 1, eased
/// at both ends, stepped each time the scene root is pumped (SceneTransitionManager's
/// PumpTransitions message, sent every frame of a transition).
/// </summary>
public abstract class SceneTransitionBase : SceneTransition
{
	public float duration = 0.25f;

	float elapsed;

	public override void PrepareTransition()
	{
		elapsed = 0f;
		UpdateTransition(0f);
	}

	public override void BeginTransition()
	{
		base.BeginTransition();
		if (duration <= 0f)
		{
			UpdateTransition(1f);
			TransitionDone();
		}
	}

	public abstract void UpdateTransition(float t);

	void PumpTransitions()
	{
		if (!isPlaying)
		{
			return;
		}

		elapsed += Time.deltaTime;
		if (elapsed >= duration)
		{
			UpdateTransition(1f);
			TransitionDone();
		}
		else
		{
			float t = elapsed / duration;
			UpdateTransition(t * t * (3f - 2f * t));
		}
	}
}
