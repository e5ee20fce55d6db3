// Stands in for NGUI's example script LookAtTarget: turns its object toward the target, easing at
// speed each frame.
using UnityEngine;

public class LookAtTarget : MonoBehaviour
{
	public Transform target;
	public float speed = 8f;

	protected Transform mTrans;

	void Awake ()
	{
		mTrans = transform;
	}

	void LateUpdate ()
	{
		if (target != null)
		{
			Vector3 dir = target.position - mTrans.position;
			if (dir.magnitude > 0.001f)
			{
				mTrans.rotation = Quaternion.Slerp(mTrans.rotation, Quaternion.LookRotation(dir), Mathf.Clamp01(speed * Time.deltaTime));
			}
		}
	}
}
