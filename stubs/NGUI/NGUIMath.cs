// Stands in for NGUI's NGUIMath: the interpolation, spring, texture-coordinate, pivot and widget-bounds
// helpers that the game's UI scripts call.
using System;
using UnityEngine;

static public class NGUIMath
{
	/// <summary>
	/// Unclamped linear interpolation: factor 0 gives from, 1 gives to.
	/// </summary>
	static public float Lerp (float from, float to, float factor) { return from * (1f - factor) + to * factor; }

	/// <summary>
	/// Turns a rectangle in texture pixels (y down from the top) into 0..1 UV space (y up from the
	/// bottom).
	/// </summary>
	static public Rect ConvertToTexCoords (Rect rect, int width, int height)
	{
		if (width == 0 || height == 0) return rect;
		return new Rect(rect.xMin / width, 1f - rect.yMax / height, rect.width / width, rect.height / height);
	}

	/// <summary>
	/// Offset of the pivot within the widget's rectangle: (0,0) bottom-left, (1,1) top-right.
	/// </summary>
	static public Vector2 GetPivotOffset (UIWidget.Pivot pv)
	{
		Vector2 v = Vector2.zero;
		if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
		else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;

		if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
		else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
		return v;
	}

	/// <summary>
	/// Moves from toward to, closing the gap exponentially at the given strength (per second).
	/// </summary>
	static public float SpringLerp (float from, float to, float strength, float deltaTime)
	{
		float closed = 1f - (float)Math.Exp(-strength * deltaTime);
		return from + (to - from) * closed;
	}

	/// <summary>
	/// Lets the velocity (units per 1/60 s) decay exponentially at the given strength over deltaTime
	/// and returns the distance travelled meanwhile.
	/// </summary>
	static public Vector2 SpringDampen (ref Vector2 velocity, float strength, float deltaTime)
	{
		if (deltaTime > 1f) deltaTime = 1f;
		float decay = (float)Math.Exp(-strength * deltaTime);
		Vector2 travelled = velocity * (60f * (1f - decay) / strength);
		velocity = velocity * decay;
		return travelled;
	}

	/// <summary>
	/// Bounds of every active widget under the transform (its own included), in its local space.
	/// Zero-sized at the origin when there is none.
	/// </summary>
	static public Bounds CalculateRelativeWidgetBounds (Transform trans)
	{
		UIWidget[] widgets = trans.GetComponentsInChildren<UIWidget>();
		Vector3 min = Vector3.zero, max = Vector3.zero;
		bool found = false;

		foreach (UIWidget w in widgets)
		{
			if (!w.enabled) continue;
			foreach (Vector3 corner in w.worldCorners)
			{
				Vector3 v = trans.InverseTransformPoint(corner);
				if (!found) { min = v; max = v; found = true; continue; }
				min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
				max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
			}
		}
		return new Bounds((min + max) * 0.5f, max - min);
	}
}
