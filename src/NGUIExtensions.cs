/*
 * Provides two NGUI layout helpers. InstantGrid is a UIGrid whose Reposition forces initialisation
 * during play before laying out. It can also compute a cell's local position from its index
 * without moving anything. UIAutoLayout is a widget that splits its own width or height evenly
 * among its child widgets after each anchor pass. It measures extents in its own local space
 * through ValueOf and applies changes as deltas through ChangeValueOf. It skips the work when the
 * computed item size has not changed.
 */
using UnityEngine;
using System;

public class InstantGrid : UIGrid {
	[ContextMenu("Execute")]
	public override void Reposition() {
		// Init runs at most once, and only in play mode while the grid is active.
		if (Application.isPlaying == true && !(mInitDone) && NGUITools.GetActive(this)) {
			Init();
			if (keepWithinPanel) {
				Log.Warning("InstantGrid does not safely support the keepWithinPanel option turned on.");
			}
		}
		base.Reposition();
	}

	public Vector3 LocalPositionOf(int index) {
		if (maxPerLine <= 0) {
			return Vector3.zero;
		}

		float zOFfset = 0;
		// Example: with maxPerLine 3, index 7 gives column 1 and row 2. Horizontal arrangement
		// yields (cellWidth, -2 × cellHeight, 0), and vertical arrangement swaps the axes. A
		// non-positive maxPerLine returns zero before any division.
		int i = index % maxPerLine;
		int ii = index / maxPerLine;
		return arrangement == UIGrid.Arrangement.Horizontal ? new Vector3(cellWidth * i, -cellHeight * ii, zOFfset) : new Vector3(cellWidth * ii, -cellHeight * i, zOFfset); 
	}
}

public class UIAutoLayout : UIWidget {
	public enum Mode { horizontal, vertical }
	public enum Attribute { invalid, leading, center, trailing, size }
	[System.Flags] public enum AdjustableMask { none = 0, leading = 0, size = 0, trailing = 0 }

	public int leadingEdge;
	public int betweenItems;
	public int trailingEdge;
	public Mode mode;
	public UIWidget[] children;

	// When this changes, update children
	int wasSize;

	protected override void OnAnchor() {
		base.OnAnchor();
		// Runs after every anchor update, but without force, so unchanged sizes cost only the
		// measurement.
		Resize(false);
	}

	[ContextMenu("Execute")]
	public void Force() {
		Resize(true);
	}

	// Update children
	void Resize(bool force) {
		float totalSpace = ValueOf(this, Attribute.size, mode);

		// Subtract leading/trailing, subtract spacers from width, adjust according to item frame by child count
		totalSpace -= (leadingEdge + trailingEdge - betweenItems);
		// Trace: size 300, leading 10, trailing 10, between 5 and 3 children gives 300 - 15 = 285,
		// then 95 per slot, then 90 per item. Items start at 10, 105 and 200, so the last one ends
		// at 290, leaving the 10-unit trailing edge.
		totalSpace /= children.Length;
		int newItemFrameSize = Mathf.RoundToInt(totalSpace) - betweenItems;

		// Force, from the context menu, bypasses this check and reapplies the layout.
		if (newItemFrameSize == wasSize && force == false) {
			return;
		}

		wasSize = newItemFrameSize;

		// Start calculating layout
		int leadingPosition = leadingEdge;

		// Update children
		foreach (var child in children) {
			// A null entry is skipped but still occupies a slot, because the leading position
			// advances regardless.
			if (child != null) {
				// ChangeValueOf expects a delta, so the target minus the measured value is passed.
				// Size is applied before the leading edge is measured, so the position delta
				// includes any edge shift the resize caused.
				ChangeValueOf(child, Attribute.size, mode, newItemFrameSize - ValueOf(child, Attribute.size, mode));
				ChangeValueOf(child, Attribute.leading, mode, leadingPosition - ValueOf(child, Attribute.leading, mode));
			}
			
			// Move leading point for next child
			leadingPosition += newItemFrameSize + betweenItems;
		}
	}

	// Get the layout value required
	float ValueOf(UIWidget w, Attribute a, Mode mode) {
		// Get local corners
		Vector3[] corners = w.worldCorners;
		// Corners are converted into this layout's local space so they compare with leadingEdge in
		// the same units. NGUI orders corners bottom-left, top-left, top-right, bottom-right, so
		// indices 0 and 2 give the minimum and maximum.
		Matrix4x4 localMatrix = transform.worldToLocalMatrix;
		for (int i=0; i<4; i++) {
			corners[i] = localMatrix.MultiplyPoint3x4(corners[i]);
		}

		// Get boundary values
		switch(mode) {
		case Mode.horizontal:
			switch(a) {
			case Attribute.center: return (corners[0].x + corners[2].x) / 2;
			case Attribute.leading: return corners[0].x;
			case Attribute.trailing: return corners[2].x;
			case Attribute.size: return (corners[2].x - corners[0].x);
			}
			break;
		case Mode.vertical:
			switch(a) {
			case Attribute.center: return (corners[0].y + corners[2].y) / 2;
			case Attribute.leading: return corners[0].y;
			case Attribute.trailing: return corners[2].y;
			case Attribute.size: return (corners[2].y - corners[0].y);
			}
			break;
		}

		// The invalid attribute falls through here and measures as 0.
		return 0;
	}

	// Get the local (unscaled) layout value required
	float LocalValueOf(UIWidget w, Attribute a, Mode mode) {
		// Get boundary values
		Vector2 po = pivotOffset;

		switch(mode) {
		case Mode.horizontal:
			switch(a) {
			case Attribute.center: return 0;
			case Attribute.leading: return -po.x * w.width;
			case Attribute.trailing: return po.x * w.width;
			case Attribute.size: return w.width;
			}
			break;
		case Mode.vertical:
			switch(a) {
			case Attribute.center: return 0;
			case Attribute.leading: return -po.y * w.height;
			case Attribute.trailing: return po.y * w.height;
			case Attribute.size: return w.height;
			}
			break;
		}

		return 0;
	}

	void ChangeValueOf(UIWidget w, Attribute a, Mode mode, float amount) {
		switch(mode) {
		case Mode.horizontal:
			switch(a) {
			case Attribute.leading:
			case Attribute.center:
			case Attribute.trailing:
				// The amount is a delta; a zero delta leaves the position alone.
				if (Mathf.Approximately(amount, 0f)) {
					return; // Early out to avoid unnecessary updates
				}

				w.transform.AddLocalPosition(new Vector3(amount, 0, 0));
				break;
			case Attribute.size:
				// The delta is rounded to whole units, so a change under half a unit is dropped.
				int newSize = Mathf.RoundToInt(amount);
				if (newSize == 0) {
					return; // Early out to avoid unnecessary updates.
				}
				
				w.width += newSize;
				break;
			}
			break;
		case Mode.vertical:
			switch(a) {
			case Attribute.leading:
			case Attribute.center:
			case Attribute.trailing:
				if (Mathf.Approximately(amount, 0f)) {
					return; // Early out to avoid unnecessary updates			
				}

				w.transform.AddLocalPosition(new Vector3(0, amount, 0));
				break;
			case Attribute.size:
				int newSize = Mathf.RoundToInt(amount);
				if (newSize == 0) {
					return; // Early out to avoid unnecessary updates					
				}
				
				w.height += newSize;
				break;
			}
			break;
		}
	}

	/// <summary>
	/// Maps any positional attribute to size; size or invalid returns the stored value instead.
	/// </summary>
	Attribute ReverseAttribute(Attribute last, Attribute stored) {
		switch(last) {
		case Attribute.leading:
		case Attribute.center:
		case Attribute.trailing:
			return Attribute.size;
		default:
			return stored;
		}
	}
}
