using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays out a scroller's rows, asking its data source for row 0, 1, ... until it answers null. Rows
/// are made from one template per row type and kept for reuse: a refresh hands the old rows back to
/// the pool before the source asks for new ones.
/// </summary>
public class RowPool : MonoBehaviour
{
	/// <summary>
	/// The data behind the rows; RowPool finds it on its own object or above it and sends it
	/// OnConnectedToPool(RowPool) once at start.
	/// </summary>
	public interface DataSource
	{
		UIWidget RowForIndex(int index, RowPool caller);
	}

	public enum ScrollPosition
	{
		Leading,
		Center,
	}

	public CamScroller scroller;
	/// <summary>Row type i is made from templates[i]; the rows line up from templates[0]'s place.</summary>
	public UIWidget[] templates = new UIWidget[0];

	DataSource source;
	readonly List<UIWidget> inUse = new List<UIWidget>();
	readonly Dictionary<int, List<UIWidget>> spare = new Dictionary<int, List<UIWidget>>();
	readonly Dictionary<UIWidget, int> typeOf = new Dictionary<UIWidget, int>();
	readonly List<float> starts = new List<float>();
	readonly List<float> sizes = new List<float>();
	bool layOutAgain;

	public bool isReady
	{
		get { return source != null; }
	}

	void Start()
	{
		foreach (UIWidget template in templates)
		{
			template.gameObject.SetActive(false);
		}

		for (Transform t = transform; t != null && source == null; t = t.parent)
		{
			foreach (MonoBehaviour behaviour in t.GetComponents<MonoBehaviour>())
			{
				if (behaviour is DataSource)
				{
					source = (DataSource)behaviour;
					behaviour.SendMessage("OnConnectedToPool", this, SendMessageOptions.DontRequireReceiver);
					break;
				}
			}
		}
		Refresh();
	}

	/// <summary>A row of the type, made or taken back from the pool, switched on.</summary>
	public UIWidget InstanceForType(int type)
	{
		List<UIWidget> free;
		if (!spare.TryGetValue(type, out free))
		{
			free = new List<UIWidget>();
			spare[type] = free;
		}

		UIWidget row;
		if (free.Count > 0)
		{
			row = free[free.Count - 1];
			free.RemoveAt(free.Count - 1);
		}
		else
		{
			UIWidget template = templates[type];
			row = template.transform.parent.InstantiateAsChild(template.gameObject).GetComponent<UIWidget>();
			typeOf[row] = type;
		}
		row.gameObject.SetActive(true);
		inUse.Add(row);
		return row;
	}

	/// <summary>
	/// Asks the source for every row again and lays them out one after another. A refresh that gets
	/// no row is laid out again once, at the end of the frame: a source may hold its rows back while
	/// it rebuilds them (LeaderboardRewardDataSource.TierButton).
	/// </summary>
	public void Refresh()
	{
		if (source == null)
		{
			return;
		}

		foreach (UIWidget row in inUse)
		{
			row.gameObject.SetActive(false);
			spare[typeOf[row]].Add(row);
		}
		inUse.Clear();
		starts.Clear();
		sizes.Clear();

		bool horizontal = scroller.isHorizontal;
		Vector3 origin = templates[0].transform.localPosition;
		float offset = 0;
		for (int i = 0; ; ++i)
		{
			UIWidget row = source.RowForIndex(i, this);
			if (row == null)
			{
				break;
			}
			float size = horizontal ? row.width : row.height;
			row.transform.localPosition = origin + (horizontal ? Vector3.right : new Vector3(0, -1, 0)) * offset;
			starts.Add(offset);
			sizes.Add(size);
			offset += size;
		}
		layOutAgain = starts.Count == 0;
		scroller.SyncBounds();
	}

	void LateUpdate()
	{
		if (layOutAgain)
		{
			Refresh();
			layOutAgain = false;
		}
	}

	public void JumpToRow(int row, ScrollPosition position = ScrollPosition.Center)
	{
		scroller.JumpToValue(ValueForRow(row, position));
	}

	public void ScrollToRow(int row)
	{
		scroller.AnimateValue(ValueForRow(row, ScrollPosition.Center));
	}

	/// <summary>
	/// The scroller value that puts the row at the view's leading edge or centre, kept inside the
	/// scroller's range.
	/// </summary>
	float ValueForRow(int row, ScrollPosition position)
	{
		if (row < 0 || row >= starts.Count)
		{
			return scroller.value;
		}
		float value = starts[row];
		if (position == ScrollPosition.Center)
		{
			float view = scroller.isHorizontal ? scroller.camSize.x : scroller.camSize.y;
			value += (sizes[row] - view) * 0.5f;
		}
		return Mathf.Clamp(value, scroller.minValue, Mathf.Max(scroller.minValue, scroller.maxValue));
	}
}
