using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Camera))]
public class CamScroller : BaseScroller
{
	public Transform contents;
	public Vector3 baseOffset;
	[HideInInspector]
	public Vector2 camSize;
	[HideInInspector]
	public bool validSize;

	private Camera myCam;
	private Transform myTrans;
	private Vector3 basePos;		// the initial camera position (for applying scrolling delta)

	/// <summary>
	/// Camera-local position minus half the view width, plus half the view height.
	/// </summary>
	public Vector3 topLeftContentPosition		// the content position that currently fits at the top left (if centered maxValue x... or minValue y...)
	{
		get
		{
			var pos = myTrans.localPosition;
			pos.x -= camSize.x * 0.5f;
			pos.y += camSize.y * 0.5f;
			return pos;
		}
	}

	public Vector3 botRightContentPosition		// the content position that currently fits at the bottom right
	{
		get
		{
			var pos = myTrans.localPosition;
			pos.x += camSize.x * 0.5f;
			pos.y -= camSize.y * 0.5f;
			return pos;
		}
	}

	
	
	void Awake()
	{
		myCam = camera;
		myTrans = transform;
		basePos = myTrans.localPosition;
		// Contents are reset to the origin so basePos and the bounds share one reference.
		contents.localPosition = Vector3.zero;
		CalcSize();
	}

	void OnEnable()
	{
		StartCoroutine(RealSetup());
	}

	/// <summary>
	/// Size is measured again after the frame ends, since the camera may not be laid out yet.
	/// </summary>
	IEnumerator RealSetup()
	{
		CalcSize();
		yield return new WaitForEndOfFrame();
		CalcSize();
		validSize = true;
	}

	public Vector2 CalcSize()
	{
		var sz = Vector3.zero;
		var r = myCam.rect;
		if(myCam.isOrthoGraphic)
		{
			// Half-width is orthographicSize scaled by screen aspect and the viewport rect's
			// aspect. For example, size 1 on a 16:9 full-rect camera gives about 1.78.
			sz.x += r.width * Screen.width/Screen.height * myCam.orthographicSize / r.height;
			sz.y += myCam.orthographicSize;
			sz = myTrans.InverseTransformPoint(sz) - myTrans.InverseTransformPoint(Vector3.zero);
		}
		// camSize is twice the half-extents. It stays zero for perspective cameras.
		camSize = sz * 2f;
		return camSize;
	}

	public bool isHorizontal { get { return scale.x != 0; } }

	[ContextMenu("SyncBounds")]
	public void SyncBounds()
	{
		// calculate the min/max values
		ReallySync(!validSize);
	}

	void ReallySync(bool doResync)
	{
		var b = NGUIMath.CalculateRelativeWidgetBounds(contents);
		
		CalcSize();
		var v = camSize;
		if(isHorizontal)
		{
			// Horizontal: value 0 puts the content's left edge at the view's left. maxValue is the
			// width that overflows, and it is negative when the content is narrower.
			basePos.x = b.min.x + v.x * 0.5f;
			basePos.y = b.center.y;				// don't currently support off-center vertically
			minValue = 0;
			maxValue = b.size.x - v.x;
		}
		else
		{
			// Vertical: value 0 aligns the content top, and value grows downward.
			basePos.y = b.max.y - v.y * 0.5f;
			basePos.x = b.center.x;				// don't currently support off-center horizontally
			minValue = 0;
			maxValue = b.size.y - v.y;
		}

		// deal with any extra offset
		basePos += baseOffset;

		if(doResync)
		{
			Log.Debug("SyncBounds() will resync due to camera not ready");
			StartCoroutine(ResyncBounds());
		}
	}

	IEnumerator ResyncBounds()		// called after waiting for camera to stabilise (due to wavy text)
	{
		yield return new WaitForEndOfFrame();

		ReallySync(false);
		Log.Debug("SyncBounds() is resynching due to camera not ready");
		// This reapplies the current value so the camera moves to the recomputed basePos.
		SetValue(value);
	}

	protected override void SetValue(float value) 
	{
		var pos = basePos;
		if(isHorizontal)
			pos.x += value;
		else
			pos.y -= value;
		myTrans.localPosition = pos;

		base.SetValue(value);
	}
}
