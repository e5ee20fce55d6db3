/*
 * Changes the object's local scale by amount times t during a transition and restores the starting
 * scale when it ends; for example, scale 1 and amount 0.5 give 1.25 at t 0.5.
 */
using UnityEngine;

[AddComponentMenu("SceneTransitions/SmoothScale")]
public class SceneTransitionScale : SceneTransitionBase
{
	public Vector3 amount = new Vector3(0, 0, 0);
	
	Vector3 original;
	
	public override void PrepareTransition()
	{
		original = gameObject.transform.localScale;
		base.PrepareTransition();
	}
	
	public override void EndTransition()
	{
		gameObject.transform.localScale = original;
		base.EndTransition();
	}
	
	public override void UpdateTransition(float t)
	{
		gameObject.transform.localScale = original + amount * t;
	}
}
