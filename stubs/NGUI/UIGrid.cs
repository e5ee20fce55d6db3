// Stands in for NGUI's UIGrid: places its active children in hierarchy order on a grid of fixed-size
// cells, rows going down from the grid's origin.
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
	public enum Arrangement
	{
		Horizontal,
	}

	public Arrangement arrangement = Arrangement.Horizontal;

	/// <summary>
	/// Cells on a line before the next line starts; 0 puts every cell on one line.
	/// </summary>
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool keepWithinPanel = false;

	protected bool mInitDone = false;

	protected virtual void Init ()
	{
		mInitDone = true;
	}

	protected virtual void Start ()
	{
		if (!mInitDone) Init();
		Reposition();
	}

	/// <summary>
	/// Moves the active children onto their cells: the i-th goes to column i % maxPerLine and row
	/// i / maxPerLine, at (cellWidth * column, -cellHeight * row). Each child keeps its z.
	/// </summary>
	[ContextMenu("Execute")]
	public virtual void Reposition ()
	{
		if (!mInitDone) Init();

		Transform myTrans = transform;
		int x = 0;
		int y = 0;

		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (!t.gameObject.activeSelf) continue;

			float depth = t.localPosition.z;
			t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, depth);

			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}
