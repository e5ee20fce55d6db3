using UnityEngine;

/// <summary>
/// This script will make the attached object always point at its target, taking into account the target's parent's orientation,
/// making it very easy to create complex objects that always point at the specified target. The UITexture's pivot point plays a
/// very important role in how this script will operate -- match your pivot to the rotation point you want to use.
/// </summary>

[ExecuteInEditMode]
public class UIFaceTargets : MonoBehaviour
{
	public enum Axis { forward, up }

	public Transform target;
	public Axis axis;

	Transform mTrans;

	void Awake () { mTrans = transform; }
	
	void LateUpdate ()
	{
		if (target == null) return;

		// The target is placed in the parent's space, so the parent's rotation is taken into
		// account.
		var cache = mTrans.parent.InverseTransformPoint(target.position);

		switch (this.axis)
		{
			case Axis.forward:
				// For forward, the angle is measured in the XY plane from +X: a target at (0,1)
				// gives 90 degrees about Z.
				float angle = Mathf.Atan2(cache.y, cache.x) * Mathf.Rad2Deg;
 				mTrans.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
				break;
			case Axis.up:
				// For up, the angle is measured in the XZ plane from +Z, giving a rotation about
				// Y.
				angle = Mathf.Atan2(cache.x, cache.z) * Mathf.Rad2Deg;
				mTrans.localRotation = Quaternion.AngleAxis(angle, Vector3.up);
				break;
		}
	}
}
