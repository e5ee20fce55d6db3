using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Layout script helps keep agents in their place.
/// </summary>
/// 
[System.Obsolete("Use UITable instead")]
public class RowLayout : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Vertical;
	public bool hideInactive = true;

	void Start () { Reposition(); }

	/// <summary>
	/// Sort by name by default. This sort helps dynamically keep lists of items sorted by name.
	/// </summary>
	protected static int SortByName (Transform a, Transform b) { return string.Compare(a.name, b.name); }

	/// <summary>
	/// Sort the list of children transforms.
	/// </summary>

	protected virtual void Sort (List<Transform> list) { list.Sort(SortByName); }

	/// <summary>
	/// Places the sorted children one after another in a row or column.
	/// </summary>

	[ContextMenu("Execute")]
	public void Reposition ()
	{
		Transform t = transform;
		List<Transform> list = new List<Transform>();

		// Gather all children for sorting
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);

			if (child)
			{
				// Inactive children are left out of the sort and keep their positions.
				if (hideInactive && NGUITools.GetActive(child.gameObject) == false) continue;
				list.Add(child);
			}
		}

		// Sort all children
		Sort(list);

		
		// Reposition all agents
		Vector3 pos = Vector3.zero;
		
		for (int i = 0, imax = list.Count; i < imax; ++i)
		{
			Transform child = list[i];
			if (hideInactive && NGUITools.GetActive(child.gameObject) == false) continue;
			// The child is placed before the widget check, so a child without a UIWidget sits at
			// the current position but adds no spacing, and the next child overlaps it.
			child.localPosition = pos;
			UIWidget w = child.GetComponent<UIWidget>();
			
			if (w == null)
			{
				continue;
			}
			
			// Horizontal rows go rightward by width; vertical columns go downward by height.
			if (arrangement == Arrangement.Horizontal) pos.x += w.width;
			else pos.y -= w.height;
		}
	}
}
