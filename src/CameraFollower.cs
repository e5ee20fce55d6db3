/*
 * Makes an object copy a target's local position each frame, axis by axis, scaled by scaleFactor.
 */
using UnityEngine;

public class CameraFollower : MonoBehaviour
{
	public Transform targetTransform;

	private Vector3 originalPosition;

	public bool followX = true;
	public bool followY = true;
	public bool followZ = true;
	public float scaleFactor = 1.0f;

	void Start ()
	{
		originalPosition = transform.localPosition;
	}

	/// <summary>
	/// Runs after Update so it sees this frame's target position. Axes not followed use the scaled
	/// start position, so a scaleFactor other than 1 moves them too.
	/// </summary>
	void LateUpdate ()
	{
		if (targetTransform != null)
			transform.localPosition = new Vector3 ((followX ? scaleFactor * targetTransform.localPosition.x : scaleFactor * originalPosition.x),
			                                       (followY ? scaleFactor * targetTransform.localPosition.y : scaleFactor * originalPosition.y),
			                                       (followZ ? scaleFactor * targetTransform.localPosition.z : scaleFactor * originalPosition.z));

	}
}
