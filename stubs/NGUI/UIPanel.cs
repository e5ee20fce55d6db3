// Stands in for NGUI's UIPanel: the group that its widgets belong to, whose alpha reaches them.
// Nothing is drawn or clipped; the clip offset is only kept.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
	/// <summary>
	/// The enabled widgets that belong to this panel (those under it with no nearer panel).
	/// </summary>
	public List<UIWidget> widgets
	{
		get
		{
			List<UIWidget> list = new List<UIWidget>();
			foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
				if (w.enabled && w.panel == this) list.Add(w);
			return list;
		}
	}

	[SerializeField] float mAlpha = 1f;
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	/// <summary>
	/// The panel's alpha times that of the panels above it.
	/// </summary>
	public float finalAlpha
	{
		get
		{
			Transform parent = cachedTransform.parent;
			UIPanel above = (parent != null) ? NGUITools.FindInParents<UIPanel>(parent) : null;
			return (above != null) ? mAlpha * above.finalAlpha : mAlpha;
		}
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { mClipOffset = value; }
	}

	/// <summary>
	/// Height of the panel's view: the root's active height, or the screen's with no root.
	/// </summary>
	public float height { get { return (root != null) ? root.activeHeight : Screen.height; } }

	/// <summary>
	/// Flags every widget of the panel for a rebuild.
	/// </summary>
	public void Refresh ()
	{
		foreach (UIWidget w in widgets) w.MarkAsChanged();
	}
}
