// Stands in for NGUI's UICamera: the UI's event camera. There is no pointer, touch or physics in the
// stand-in engine, so no input events are raised and raycasts hit nothing; the touch state below
// stays empty unless a test sets it. The game's input blocking is a counter.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum ClickNotification
	{
		Always,
		BasedOnDelta,
	}

	/// <summary>
	/// One pointer (mouse button or finger) being tracked.
	/// </summary>
	public class MouseOrTouch
	{
		public ClickNotification clickNotification = ClickNotification.Always;
	}

	public delegate void OnScreenResize ();

	/// <summary>
	/// Raised when the screen changes size; anchored widgets update on it.
	/// </summary>
	static public OnScreenResize onScreenResize = delegate { };

	/// <summary>
	/// The enabled UI cameras.
	/// </summary>
	static public List<UICamera> list = new List<UICamera>();

	/// <summary>
	/// The pointer of the event being handled.
	/// </summary>
	static public MouseOrTouch currentTouch = null;
	static public int currentTouchID = -100;
	static public int touchCount = 0;
	static public Vector2 lastTouchPosition = Vector2.zero;
	static public RaycastHit lastHit;
	static public GameObject hoveredObject;

	static int mBlockCount = 0;

	/// <summary>
	/// The camera of the first UI camera.
	/// </summary>
	static public Camera mainCamera { get { return (list.Count > 0) ? list[0].GetComponent<Camera>() : null; } }

	/// <summary>
	/// Looks for a UI collider under the screen position, keeping it in lastHit and hoveredObject.
	/// There is no physics in the stand-in engine, so nothing is hit.
	/// </summary>
	static public bool Raycast (Vector3 inPos)
	{
		lastHit = new RaycastHit();
		hoveredObject = null;
		return false;
	}

	/// <summary>
	/// Blocks UI input until a matching StopBlockingInput; calls nest.
	/// </summary>
	static public void StartBlockingInput () { ++mBlockCount; }

	static public void StopBlockingInput ()
	{
		if (mBlockCount > 0) --mBlockCount;
	}

	static public bool IsBlockingInput () { return mBlockCount > 0; }

	void OnEnable () { list.Add(this); }

	void OnDisable () { list.Remove(this); }
}
