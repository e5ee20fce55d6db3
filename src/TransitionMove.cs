/*
 * Slides its transform in and out on transition messages. Prepare places it at its resting
 * position plus amount, begin-in tweens it back to rest over 0.3 seconds, and begin-out tweens it
 * back out to the offset. Init records the resting local position on the first message only, so
 * that message must arrive while the object is at rest.
 */
using UnityEngine;
using Holoville.HOTween;

public class TransitionMove : MonoBehaviour {
	Vector3 original;
	Transform myTrans;
	public bool disableWidgetAnchors = true;
	public Vector3 amount = new Vector3(0, 0, 0);

	// Animates the position
	public EaseType ease = HOTween.defEaseType;

	void Init() {
		myTrans = transform;
		original = myTrans.localPosition;
	}

	void OnPrepareTransitionIn() {
		Log.Debug("{0}.OnPrepareTransitionIn", name);

		if (myTrans == null) {
			Init();
		}

		// Disable the widget's anchors
		UIWidget w = GetComponent<UIWidget>();
		if (w != null && disableWidgetAnchors) {
			// Cleared anchors stop NGUI from repositioning the widget while it is being moved.
			w.leftAnchor.target = w.rightAnchor.target = w.topAnchor.target = w.bottomAnchor.target = null;
		}

		myTrans.localPosition = original + amount;
	}

	void OnBeginTransitionIn() {
		Log.Debug("{0}.OnBeginTransitionIn", name);

		if (myTrans == null) {
			OnPrepareTransitionIn();	// As a fallback
		}

		// Kills any running tween on the transform, so two tweens never compete. The position is
		// reset so the slide always starts from the offset.
		HOTween.Kill(myTrans);
		myTrans.localPosition = original + amount;
		HOTween.To(myTrans, 0.3f, new TweenParms()
		           .Prop("localPosition", original)
		           .Ease(ease)
		  );
	}

	void OnBeginTransitionOut() {
		Log.Debug("{0}.OnBeginTransitionOut", name);

		if (myTrans == null) {
			Init();
		}

		HOTween.Kill(myTrans);
		HOTween.To(myTrans, 0.3f, new TweenParms()
		                       .Prop("localPosition", original + amount)
		                       .Ease(ease)
		  );
	}
}
