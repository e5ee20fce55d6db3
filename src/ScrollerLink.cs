using UnityEngine;

/// <summary>
/// Hands the presses, drags and wheel turns on its object to a scroller, so content inside a
/// scroller (an advert, a store offer) scrolls it when dragged.
/// </summary>
public class ScrollerLink : MonoBehaviour
{
	public BaseScroller draggableCamera;

	void OnPress(bool isPressed)
	{
		if (draggableCamera != null)
		{
			draggableCamera.Press(isPressed);
		}
	}

	void OnDrag(Vector2 delta)
	{
		if (draggableCamera != null)
		{
			draggableCamera.Drag(delta);
		}
	}

	void OnScroll(float delta)
	{
		if (draggableCamera != null)
		{
			draggableCamera.Scroll(delta);
		}
	}
}
