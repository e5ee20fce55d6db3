// Stands in for NGUI's UIRect: the base of widgets and panels, holding the four edge anchors and
// updating them on the frame loop (and when UICamera.onScreenResize is raised).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	/// <summary>
	/// One edge's anchor: the target it follows, where on the target (relative, 0..1 across it) and a
	/// pixel offset (absolute).
	/// </summary>
	[System.Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative = 0f;
		public int absolute = 0;
		[System.NonSerialized] public UIRect rect;

		public AnchorPoint () { }
		public AnchorPoint (float relative) { this.relative = relative; }

		public void Set (float relative, float absolute)
		{
			this.relative = relative;
			this.absolute = Mathf.FloorToInt(absolute + 0.5f);
		}

		/// <summary>
		/// The target rect's left, top, right and bottom edge midpoints in relativeTo's space, or null
		/// when the target is not a rect (it is then followed by its position).
		/// </summary>
		public Vector3[] GetSides (Transform relativeTo)
		{
			if (target == null) return null;
			if (rect == null || rect.transform != target) rect = target.GetComponent<UIRect>();
			return (rect != null) ? rect.GetSides(relativeTo) : null;
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	bool mStarted = false;
	UIRoot mRoot;

	public Transform cachedTransform { get { return transform; } }

	bool isAnchored
	{
		get { return leftAnchor.target != null || rightAnchor.target != null || topAnchor.target != null || bottomAnchor.target != null; }
	}

	/// <summary>
	/// The UIRoot above this rect, if any.
	/// </summary>
	public UIRoot root
	{
		get
		{
			if (mRoot == null) mRoot = NGUITools.FindInParents<UIRoot>(gameObject);
			return mRoot;
		}
	}

	/// <summary>
	/// The rect's edge midpoints (left, top, right, bottom) in relativeTo's space; null if it has none.
	/// </summary>
	public virtual Vector3[] GetSides (Transform relativeTo) { return null; }

	/// <summary>
	/// Anchors all four edges to the target, keeping their relative and absolute settings; null
	/// removes the anchors.
	/// </summary>
	public void SetAnchor (Transform t)
	{
		leftAnchor.target = t;
		rightAnchor.target = t;
		topAnchor.target = t;
		bottomAnchor.target = t;
		ResetAnchors();
		UpdateAnchors();
	}

	public void SetAnchor (GameObject go) { SetAnchor(go != null ? go.transform : null); }

	/// <summary>
	/// Looks up the anchor targets' rects again, after the targets have changed.
	/// </summary>
	public void ResetAnchors ()
	{
		leftAnchor.rect = leftAnchor.target != null ? leftAnchor.target.GetComponent<UIRect>() : null;
		rightAnchor.rect = rightAnchor.target != null ? rightAnchor.target.GetComponent<UIRect>() : null;
		bottomAnchor.rect = bottomAnchor.target != null ? bottomAnchor.target.GetComponent<UIRect>() : null;
		topAnchor.rect = topAnchor.target != null ? topAnchor.target.GetComponent<UIRect>() : null;
	}

	/// <summary>
	/// Places the rect on its anchor targets now.
	/// </summary>
	public void UpdateAnchors ()
	{
		if (isAnchored) OnAnchor();
	}

	protected virtual void OnAnchor () { }

	protected virtual void Awake () { }

	protected virtual void OnEnable ()
	{
		UICamera.onScreenResize += UpdateAnchors;
	}

	protected virtual void OnDisable ()
	{
		UICamera.onScreenResize -= UpdateAnchors;
	}

	protected void Start ()
	{
		mStarted = true;
		OnStart();
		UpdateAnchors();
	}

	protected virtual void OnStart () { }

	public void Update ()
	{
		if (mStarted) UpdateAnchors();
	}
}
