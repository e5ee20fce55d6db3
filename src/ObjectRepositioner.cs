/*
 * Every frame, places this object at scalingOriginTransform's position plus scaleFactor times the
 * offset to originalPositionTransform. It does nothing unless both transforms are set.
 */
using UnityEngine;

public class ObjectRepositioner : MonoBehaviour
{
	public Transform scalingOriginTransform;
	public Transform originalPositionTransform;
	public float scaleFactor = 1f;

	UIWidget widget;

	void Start()
	{
		widget = gameObject.GetComponent<UIWidget>();

		if (widget != null)
		{
			widget.SetAnchor((Transform)null);
		}

		UpdatePosition();
	}

	public void UpdatePosition()
	{
		if (scalingOriginTransform != null && originalPositionTransform != null)
		{
			// Worked per axis: origin 2, original 6 and scaleFactor 0.5 give 2 + 0.5 × 4 = 4,
			// while a factor of 1 reproduces the original position.
			transform.position = new Vector3(scalingOriginTransform.position.x + scaleFactor * (originalPositionTransform.position.x - scalingOriginTransform.position.x), scalingOriginTransform.position.y + scaleFactor * (originalPositionTransform.position.y - scalingOriginTransform.position.y), scalingOriginTransform.position.z + scaleFactor * (originalPositionTransform.position.z - scalingOriginTransform.position.z));
		}
	}

	private void Update()
	{
		UpdatePosition();
	}
}
