/*
 * Rotates the object during a scene transition by amount, given as Euler degrees added to its
 * starting angles, slerping from the start rotation at t 0 to the target at t 1.
 */
using UnityEngine;

[AddComponentMenu("SceneTransitions/SmoothRotate")]
public class SceneTransitionRotate : SceneTransitionBase
{
	public Vector3 amount = new Vector3(0, 0, 0);
	
	Quaternion destination;
	Quaternion original;
	
	public override void PrepareTransition()
	{
		destination = Quaternion.Euler(gameObject.transform.eulerAngles + amount);
		original = gameObject.transform.rotation;
		base.PrepareTransition();
	}

	public override void UpdateTransition(float t)
	{
		gameObject.transform.rotation = Quaternion.Slerp(original, destination, t);
	}
}
