using UnityEngine;

[AddComponentMenu("NGUI/Examples/Look At Target With Offset")]
public class LookAtTargetWithOffset : LookAtTarget
{
	// This is pretty much an exact duplicate of the original LookAtTarget, but with 
	// some modifications to support an eulerRotationOffset and 'instant jump to target'
	// on demand to allow updates of the rotation post animation.
	
	public bool jump;
	public Vector3 eulerRotationOffset;
	
	void LateUpdate ()
	{
		if (target != null)
		{
			Vector3 dir = target.position - mTrans.position;
			float mag = dir.magnitude;

			// Skips targets closer than 0.001 so LookRotation is never given a near-zero
			// direction.
			if (mag > 0.001f)
			{
				Quaternion goal = Quaternion.LookRotation(dir);
				// The offset is applied in the goal's local frame, after facing the target.
				goal *= Quaternion.Euler(eulerRotationOffset);
				mTrans.rotation = Quaternion.Slerp(mTrans.rotation, goal, jump ? 1f : Mathf.Clamp01(speed * Time.deltaTime));
				// A jump request lasts exactly one frame and is only consumed once the target is
				// far enough to rotate.
				jump = false;
			}
		}
	}
}
