using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// TransitionFade adjusts the alpha of the UIWidget it's attached to according to transition lifecycle events.
/// </summary>
[RequireComponent(typeof(UIWidget))]
public class TransitionFade : MonoBehaviour {
	UIWidget myTarget;	// UIWidget component

	// Animates the color
	public EaseType ease = HOTween.defEaseType;
	
	/// <summary>
	/// Sets alpha to zero before the transition so the widget does not flash at full opacity before
	/// the fade-in starts.
	/// </summary>
	void OnPrepareTransitionIn() {
		Log.Debug("{0}.OnPrepareTransitionIn", name);

		if (myTarget == null) {
			myTarget = GetComponent<UIWidget>();
		}

		myTarget.alpha = 0;
	}

	void OnBeginTransitionIn() {
		Log.Debug("{0}.OnBeginTransitionIn", name);

		if (myTarget == null) {
			OnPrepareTransitionIn();	// As a fallback
		}

		// Kills any running tween on the widget first, so a fade-out in progress cannot fight this
		// fade-in.
		HOTween.Kill(myTarget);
		HOTween.To(myTarget, 0.3f, new TweenParms()
		           .Prop("alpha", 1)
		           .Ease(ease)
		           );
	}
	
	void OnBeginTransitionOut() {
		Log.Debug("{0}.OnBeginTransitionOut", name);

		if (myTarget == null) {
			myTarget = GetComponent<UIWidget>();
		}

		HOTween.Kill(myTarget);
		HOTween.To(myTarget, 0.3f, new TweenParms()
		                       .Prop("alpha", 0)
		                       .Ease(ease)
		            );
	}
}
