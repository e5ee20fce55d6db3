using UnityEngine;

/// <summary>
/// The camera through which a scroller's contents are seen: fullSize is how much of the world it
/// takes in (its orthographic size), so a scroller keeps showing the same contents when the UI
/// around it is scaled.
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class ScrollerViewport : MonoBehaviour
{
	public float fullSize
	{
		get { return camera.orthographicSize; }
		set { camera.orthographicSize = value; }
	}
}
