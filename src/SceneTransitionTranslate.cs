/*
 * Moves the object's local position by amount times t during a transition; unlike the scale
 * variant, it has no EndTransition override to put the start position back.
 */
using UnityEngine;

[AddComponentMenu("SceneTransitions/SmoothTranslate")]
public class SceneTransitionTranslate : SceneTransitionBase
{
	public Vector3 amount = new Vector3(0, 0, 0);
	
	Vector3 original;
	
	public override void PrepareTransition()
	{
		original = gameObject.transform.localPosition;
		base.PrepareTransition();
	}
	
	public override void UpdateTransition(float t)
	{
		gameObject.transform.localPosition = original + amount * t;
	}
}
