/*
 * Editor gizmo that marks the renderer's bounds with a small blue sphere at the center and a wire
 * box; isSelected makes it draw even when the object is not selected.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class DebugMeshBoundingBox : MonoBehaviour
{
	public bool isSelected = true;

	void OnDrawGizmos()
	{
		if (isSelected)
		{
			OnDrawGizmosSelected();
		}
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.blue;
		Bounds bound = transform.renderer.bounds;
		Gizmos.DrawSphere(bound.center, 0.1f);
		if (transform.renderer != null)
		{
			Gizmos.DrawWireCube(bound.center, bound.size);
		}
	}
}
