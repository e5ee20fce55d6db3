/*
 * Positions and animates a scroller camera relative to a bounds widget fitted around contents.
 * SyncBounds sizes that widget first. The CamPosFor methods read its world corners, and JumpTo
 * sets the result directly while MoveTo tweens to it.
 */
using UnityEngine;
using Holoville.HOTween;

public class CamScrollerUtils : MonoBehaviour {

	public Transform contents;
	public UIWidget scrollerBounds;
	public Camera scrollerCam;
	public float animateSpeed = 0.3f;

	public void SyncBounds() {
		// calculate scrollerBounds widget ...

		scrollerBounds.pivot = UIWidget.Pivot.BottomLeft;

		// With a bottom-left pivot, the widget sits at the bounds minimum. Its size is truncated
		// to whole units.
		var b = NGUIMath.CalculateRelativeWidgetBounds(contents.transform);
		
		scrollerBounds.transform.localPosition = b.min;

		scrollerBounds.width = (int)b.size.x;
		scrollerBounds.height = (int)b.size.y;
	}

	public void JumpToTopLeft() {
		scrollerCam.transform.position = CamPosForTopLeft();
	}
	
	public void JumpToLeft() {
		scrollerCam.transform.position = CamPosForLeft();
	}

	public Vector3 CamPosForTopLeft() {
		UIWidget w = scrollerBounds;
		// Corner 1 is top-left, since corner 0 is bottom-left.
		Vector3 pos = w.worldCorners[1];
		Transform camTransform = scrollerCam.transform;
		pos.z = camTransform.position.z;
		
		// code copied from CamScroller
		var sz = Vector3.zero;
		var r = scrollerCam.rect;
		if(scrollerCam.isOrthoGraphic)
		{
			// For an orthographic camera, this shifts by half the view width and height so the
			// view's top-left meets the corner. A perspective camera gets the corner with only z
			// changed.
			sz.x += r.width * Screen.width/Screen.height * scrollerCam.orthographicSize / r.height;
			sz.y += scrollerCam.orthographicSize;
			pos.x += sz.x;
			pos.y -= sz.y;
			return pos;
		}
		
		return pos;
	}
	
	public Vector3 CamPosForLeft() {
		UIWidget w = scrollerBounds;
		Vector3[] corners = w.worldCorners;
		Vector3 pos = corners[1];		// bottom left is 0
		Rect scrollerCamRect = scrollerCam.rect;
		Transform camTransform = scrollerCam.transform;
		
		pos.y = (corners[0].y+corners[1].y)/2;		// y-centre
		pos.z = camTransform.position.z;
		
		// code copied from CamScroller
		var sz = Vector3.zero;
		if(scrollerCam.isOrthoGraphic)
		{
			sz.x += scrollerCamRect.width * Screen.width/Screen.height * scrollerCam.orthographicSize / scrollerCamRect.height;
			pos = pos + sz;
			return pos;
		}
		else	// just do a ray hitting on the z plane of the scroller bounds
		{
			Ray r = scrollerCam.ViewportPointToRay(Vector3.zero);				// left is 0
			Vector3 planePos = corners[1];
			float planeDist = planePos.z - camTransform.position.z;
			// Finds how far the left-edge ray spreads sideways at the widget plane. For example,
			// 10 units away with x/z = -0.5 gives inc -5, which puts the camera 5 units right of
			// the corner.
			float inc = planeDist * r.direction.x / r.direction.z;
			pos.x = planePos.x - inc;
			return pos;
		}
	}
	
	public void MoveTo(Vector3 pos) {
		HOTween.Kill(scrollerCam.transform);
		SpringPosition sp = scrollerCam.GetComponent<SpringPosition>();
		if(sp!=null)
			sp.enabled = false;
		// SpringPosition is disabled so it cannot fight the tween. Duration grows with distance in
		// parent space: 0.3 × 2 units = 0.6 s.
		HOTween.To(scrollerCam.transform, animateSpeed*scrollerCam.transform.parent.InverseTransformDirection(pos - scrollerCam.transform.position).magnitude, "position", pos);
	}

}
