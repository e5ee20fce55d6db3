// Stands in for NGUI's UIWidget: a UI element's colour, alpha, depth, size and pivot, its corners in
// the hierarchy, and its placement on its anchors. Nothing is drawn: OnFill is only a hook.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	public enum AspectRatioSource
	{
		Free,
	}

	public delegate void OnDimensionsChanged ();

	/// <summary>
	/// Called when the widget's size or anchored position changes.
	/// </summary>
	public OnDimensionsChanged onChange;

	public bool autoResizeBoxCollider = false;
	public bool hideIfOffScreen = false;
	public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;

	[System.NonSerialized] public bool mChanged = true;

	[SerializeField] Color mColor = Color.white;
	[SerializeField] Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] int mDepth = 0;
	protected Vector4 mDrawRegion = new Vector4(0f, 0f, 1f, 1f);

	public Color color
	{
		get { return mColor; }
		set
		{
			if (mColor != value)
			{
				mColor = value;
				MarkAsChanged();
			}
		}
	}

	public float alpha
	{
		get { return mColor.a; }
		set
		{
			if (mColor.a != value)
			{
				mColor.a = value;
				MarkAsChanged();
			}
		}
	}

	/// <summary>
	/// The widget's alpha times its panel's (final) alpha.
	/// </summary>
	public float finalAlpha { get { return (panel != null) ? mColor.a * panel.finalAlpha : mColor.a; } }

	public int depth
	{
		get { return mDepth; }
		set
		{
			if (mDepth != value)
			{
				mDepth = value;
				MarkAsChanged();
			}
		}
	}

	public int width
	{
		get { return mWidth; }
		set
		{
			value = Mathf.Max(value, minWidth);
			if (mWidth != value)
			{
				mWidth = value;
				DimensionsChanged();
			}
		}
	}

	public int height
	{
		get { return mHeight; }
		set
		{
			value = Mathf.Max(value, minHeight);
			if (mHeight != value)
			{
				mHeight = value;
				DimensionsChanged();
			}
		}
	}

	public virtual int minWidth { get { return 2; } }
	public virtual int minHeight { get { return 2; } }

	/// <summary>
	/// The point of the rectangle that sits on the transform's position. Changing it keeps the
	/// widget where it is on screen: the transform moves instead.
	/// </summary>
	public Pivot pivot
	{
		get { return mPivot; }
		set
		{
			if (mPivot != value)
			{
				Vector3 before = worldCorners[0];
				mPivot = value;
				Vector3 after = worldCorners[0];
				cachedTransform.position += before - after;
				DimensionsChanged();
			}
		}
	}

	public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(pivot); } }

	/// <summary>
	/// The UIPanel that the widget belongs to (the nearest one above it).
	/// </summary>
	public UIPanel panel { get { return NGUITools.FindInParents<UIPanel>(gameObject); } }

	/// <summary>
	/// Corners in the widget's own space: bottom-left, top-left, top-right, bottom-right.
	/// </summary>
	Vector3[] localCorners
	{
		get
		{
			Vector2 offset = pivotOffset;
			float x0 = -offset.x * mWidth;
			float y0 = -offset.y * mHeight;
			float x1 = x0 + mWidth;
			float y1 = y0 + mHeight;
			return new Vector3[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
		}
	}

	/// <summary>
	/// The corners in world space, in the same order as localCorners.
	/// </summary>
	public Vector3[] worldCorners
	{
		get
		{
			Vector3[] corners = localCorners;
			for (int i = 0; i < 4; ++i) corners[i] = cachedTransform.TransformPoint(corners[i]);
			return corners;
		}
	}

	/// <summary>
	/// The drawn part of the rectangle in local space: (left, bottom, right, top).
	/// </summary>
	public virtual Vector4 drawingDimensions
	{
		get
		{
			Vector3[] c = localCorners;
			return new Vector4(
				Mathf.Lerp(c[0].x, c[2].x, mDrawRegion.x),
				Mathf.Lerp(c[0].y, c[2].y, mDrawRegion.y),
				Mathf.Lerp(c[0].x, c[2].x, mDrawRegion.z),
				Mathf.Lerp(c[0].y, c[2].y, mDrawRegion.w));
		}
	}

	public override Vector3[] GetSides (Transform relativeTo)
	{
		Vector3[] c = worldCorners;
		Vector3[] sides = new Vector3[]
		{
			(c[0] + c[1]) * 0.5f,
			(c[1] + c[2]) * 0.5f,
			(c[2] + c[3]) * 0.5f,
			(c[0] + c[3]) * 0.5f,
		};
		if (relativeTo != null)
			for (int i = 0; i < 4; ++i) sides[i] = relativeTo.InverseTransformPoint(sides[i]);
		return sides;
	}

	/// <summary>
	/// Flags the widget for a geometry rebuild; nothing is drawn, so only the flag is kept.
	/// </summary>
	public virtual void MarkAsChanged () { mChanged = true; }

	void DimensionsChanged ()
	{
		MarkAsChanged();
		if (onChange != null) onChange();
	}

	/// <summary>
	/// Fits the object's BoxCollider to the widget's rectangle. The engine stand-in's colliders have no
	/// shape (there is no physics), so there is nothing to fit.
	/// </summary>
	public void ResizeCollider () { }

	/// <summary>
	/// The position of an anchor's target in the space of parent.
	/// </summary>
	protected Vector3 GetLocalPos (AnchorPoint ac, Transform parent)
	{
		Vector3 pos = ac.target.position;
		return (parent != null) ? parent.InverseTransformPoint(pos) : pos;
	}

	/// <summary>
	/// Places and sizes the widget between its anchored edges; an edge with no target stays where it
	/// is.
	/// </summary>
	protected override void OnAnchor ()
	{
		Transform trans = cachedTransform;
		Transform parent = trans.parent;
		Vector3 localPos = trans.localPosition;
		Vector2 po = pivotOffset;

		float left = localPos.x - po.x * mWidth;
		float right = left + mWidth;
		float bottom = localPos.y - po.y * mHeight;
		float top = bottom + mHeight;

		if (leftAnchor.target != null) left = AnchoredEdge(leftAnchor, parent, true);
		if (rightAnchor.target != null) right = AnchoredEdge(rightAnchor, parent, true);
		if (bottomAnchor.target != null) bottom = AnchoredEdge(bottomAnchor, parent, false);
		if (topAnchor.target != null) top = AnchoredEdge(topAnchor, parent, false);

		Vector3 newPos = new Vector3(Mathf.Lerp(left, right, po.x), Mathf.Lerp(bottom, top, po.y), localPos.z);
		int w = Mathf.FloorToInt(right - left + 0.5f);
		int h = Mathf.FloorToInt(top - bottom + 0.5f);
		if (w < minWidth) w = minWidth;
		if (h < minHeight) h = minHeight;

		bool changed = false;
		if (Vector3.SqrMagnitude(localPos - newPos) > 0.001f)
		{
			trans.localPosition = newPos;
			changed = true;
		}
		if (mWidth != w || mHeight != h)
		{
			mWidth = w;
			mHeight = h;
			changed = true;
			if (autoResizeBoxCollider) ResizeCollider();
		}
		if (changed) DimensionsChanged();
	}

	float AnchoredEdge (AnchorPoint ac, Transform parent, bool horizontal)
	{
		Vector3[] sides = ac.GetSides(parent);
		if (sides == null)
		{
			Vector3 pos = GetLocalPos(ac, parent);
			return (horizontal ? pos.x : pos.y) + ac.absolute;
		}
		return horizontal
			? NGUIMath.Lerp(sides[0].x, sides[2].x, ac.relative) + ac.absolute
			: NGUIMath.Lerp(sides[3].y, sides[1].y, ac.relative) + ac.absolute;
	}

	/// <summary>
	/// Adds the widget's geometry to the buffers; a plain widget has none.
	/// </summary>
	public virtual void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) { }
}
