/*
 * Slides this object in from, and out to, a point 1000 units away along a set angle, tweening
 * local position with HOTween over 0.3 seconds. The rest position is captured on the first
 * transition callback and reused afterwards.
 */
using Holoville.HOTween;
using UnityEngine;

[ExecuteInEditMode]
public class TransitionDirection : MonoBehaviour
{
	public float angle = 0f;
	public bool disableWidgetAnchors = true;
	public EaseType ease = HOTween.defEaseType;

	private Vector3 original = Vector3.zero;
	private Transform myTrans = null;
	
	private Vector3 amount { get {
			if( myTrans == null ) { return Vector3.zero; }

			// Unit vector for the angle in degrees: 0 points right, 90 up; e.g. 90 gives about (0,
			// 1000, 0).
			Vector3 normal = new Vector3( Mathf.Cos( angle * Mathf.Deg2Rad ), Mathf.Sin( angle * Mathf.Deg2Rad ), 0f );
			return normal * 1000f;
	} }

	void OnPrepareTransitionIn()
	{
		if (myTrans == null)
		{
			myTrans = transform;
			original = myTrans.localPosition;
		}
		
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null && disableWidgetAnchors)
		{
			UIRect.AnchorPoint left = widget.leftAnchor;
			UIRect.AnchorPoint right = widget.rightAnchor;
			UIRect.AnchorPoint up = widget.topAnchor;
			UIRect.AnchorPoint down = widget.bottomAnchor;

			down.target = null;
			left.target = right.target = up.target = null;
		}

		myTrans.localPosition = original + amount;
	}

	void OnBeginTransitionIn()
	{
		if (myTrans == null)
		{
			OnPrepareTransitionIn();
		}

		// Killing existing tweens first keeps a half-finished opposite slide from fighting this
		// one.
		HOTween.Kill( myTrans );
		HOTween.To( myTrans, 0.3f, new TweenParms().Prop( "localPosition", original ).Ease( ease ) );
	}

	void OnBeginTransitionOut()
	{
		if (myTrans == null)
		{
			myTrans = transform;
			original = myTrans.localPosition;
		}

		HOTween.Kill( myTrans );
		HOTween.To( myTrans, 0.3f, new TweenParms().Prop( "localPosition", original + amount ).Ease( ease ) );
	}
}
