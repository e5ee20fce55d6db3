// Stands in for NGUI's UITable: places its active children in hierarchy order in columns and rows
// sized to their widgets' bounds, going down from the table's origin.
using System.Collections.Generic;
using UnityEngine;

public class UITable : UIWidgetContainer
{
	/// <summary>
	/// Children on a row before the next row starts; 0 puts every child on one row.
	/// </summary>
	public int columns = 0;
	public Vector2 padding = Vector2.zero;

	protected virtual void Start ()
	{
		Reposition();
	}

	/// <summary>
	/// Each column is as wide as its widest child and each row as tall as its tallest; every child's
	/// bounds start at its cell's top-left corner, with padding on each side of a cell.
	/// </summary>
	[ContextMenu("Execute")]
	public void Reposition ()
	{
		Transform myTrans = transform;
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (t.gameObject.activeSelf) children.Add(t);
		}
		if (children.Count == 0) return;

		int cols = (columns > 0) ? columns : children.Count;
		int rows = (children.Count + cols - 1) / cols;
		Bounds[] bounds = new Bounds[children.Count];
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[rows];

		for (int i = 0; i < children.Count; ++i)
		{
			bounds[i] = NGUIMath.CalculateRelativeWidgetBounds(children[i]);
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], bounds[i].size.x);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], bounds[i].size.y);
		}

		float top = 0f;
		for (int r = 0; r < rows; ++r)
		{
			float left = 0f;
			for (int c = 0; c < cols; ++c)
			{
				int i = r * cols + c;
				if (i >= children.Count) break;
				Transform t = children[i];
				Vector3 pos = t.localPosition;
				pos.x = left + padding.x - (bounds[i].center.x - bounds[i].extents.x);
				pos.y = -(top + padding.y) - (bounds[i].center.y + bounds[i].extents.y);
				t.localPosition = pos;
				left += colWidth[c] + padding.x * 2f;
			}
			top += rowHeight[r] + padding.y * 2f;
		}
	}
}
