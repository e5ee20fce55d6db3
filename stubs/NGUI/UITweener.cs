// Stands in for NGUI's UITweener: the base of the Tween* components, which move one value from its
// start to its end over duration seconds (after delay) on the frame loop, then call onFinished and
// disable themselves.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	/// <summary>
	/// The tween whose onFinished handlers are running.
	/// </summary>
	static public UITweener current;

	public float delay = 0f;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor = 0f;
	float mDirection = 1f;
	float mStartTime = 0f;
	bool mStarted = false;

	void Update ()
	{
		float time = Time.time;
		if (!mStarted)
		{
			mStarted = true;
			mStartTime = time + delay;
		}
		if (time < mStartTime) return;

		float step = (duration > 0f) ? Time.deltaTime / duration : 1f;
		mFactor += mDirection * step;

		if ((mDirection > 0f && mFactor >= 1f) || (mDirection < 0f && mFactor <= 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;

			UITweener before = current;
			current = this;
			EventDelegate.Execute(onFinished);
			current = before;
		}
		else Sample(mFactor, false);
	}

	/// <summary>
	/// Sets the value to the point that factor (0 start .. 1 end) gives.
	/// </summary>
	public void Sample (float factor, bool isFinished)
	{
		OnUpdate(Mathf.Clamp01(factor), isFinished);
	}

	protected abstract void OnUpdate (float factor, bool isFinished);

	public void PlayForward ()
	{
		mDirection = 1f;
		enabled = true;
	}

	/// <summary>
	/// Puts the value back at its start; the delay counts again from the next frame.
	/// </summary>
	public void ResetToBeginning ()
	{
		mStarted = false;
		mFactor = (mDirection < 0f) ? 1f : 0f;
		Sample(mFactor, false);
	}

	/// <summary>
	/// The object's tween of type T (added if missing), restarted forward from its beginning.
	/// </summary>
	static protected T Begin<T> (GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.duration = duration;
		comp.enabled = true;
		return comp;
	}
}
