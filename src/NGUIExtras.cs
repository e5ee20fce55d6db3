using System.Collections;
using UnityEngine;

/// <summary>
/// Extension helpers for NGUI atlases, anchored widgets and CamScroller page sizing.
/// </summary>
public static class NGUIExtras
{
	/// <summary>
	/// Try to find a matching sprite name. First tries an exact name match. Then falls back to looking for the
	/// first sprite that contains the given name. If there are no matches, returns null.
	/// </summary>
	/// <returns>name of sprite already on the atlas</returns>
	/// <param name="atlas">Atlas with sprites to query</param>
	/// <param name="name">name which you want to resolve to an actual sprite name</param>
	public static string GuessSpriteName(this UIAtlas atlas, string name)
	{
		UISpriteData sprite = atlas.GetSprite (name);
		if (sprite != null)
		{
			// name exactly matches sprite name on atlas
			return name;
		}
		
		// full name doesn't match sprite names on atlas
		// how about we return the first one that contains name?
		
		// However, NGUI Widget.enableTiling seems to want exact sprite match
		// We shouldn't rely on this behaviour to produce pretty displays.
		BetterList<string> matches = atlas.GetListOfSprites (name);
		if (matches.size > 0) {
			// Logged as an error because tiled widgets need the exact sprite name and an inexact
			// one may render badly.
			Log.Error ("Using inexact match of {0} instead of {1} on atlas {2}", matches [0], name, atlas.gameObject.name);
			return matches [0];
		}
		
		return null;
	}

	public static void ExpandWidthToFillParent(this UIWidget self, Transform parent = null)
	{
		if (parent == null) {
			parent = self.transform.parent;
		}

		// Anchors both edges to the parent's full width with no margin; top and bottom anchors are
		// left as they are.
		self.leftAnchor.target = parent;
		self.leftAnchor.relative = 0.0f;
		self.leftAnchor.absolute = 0;
		self.rightAnchor.target = parent;
		self.rightAnchor.relative = 1.0f;
		self.rightAnchor.absolute = 0;

		// ResetAnchors must come before UpdateAnchors so the new targets are picked up before the
		// position is recomputed.
		self.ResetAnchors ();
		self.UpdateAnchors ();
	}

	public static void ResizeContentsForScroller(this CamScroller scroller, UIWidget scrollerVisibleArea)
	{
		// Refresh the visible area's own anchors first so its width and height are current before
		// they are copied to each page.
		scrollerVisibleArea.ResetAnchors ();
		scrollerVisibleArea.Update ();

		foreach (Transform content in scroller.contents) {
			UIWidget widget = content.FindComponent<UIWidget> ();
			if (widget == null) {
				continue;
			}

			widget.width = scrollerVisibleArea.width;
			widget.height = scrollerVisibleArea.height;
		}

		// make sure children know their new size
		UIGrid grid = scroller.contents.GetComponentInChildren<UIGrid> ();
		if (grid != null) 
		{
			grid.cellWidth = scrollerVisibleArea.width;
			grid.cellHeight = scrollerVisibleArea.height;
			grid.Reposition ();
		}
	}

	/// <summary>
	/// Coroutine: sizes each page to the visible area, waits until the scroller reports a valid
	/// size, then sets the page step and widens the area.
	/// </summary>
	public static IEnumerator ResizeAndExpandToFillParent(this CamScroller scroller, UIWidget scrollerVisibleArea, Transform parent = null)
	{
		scroller.ResizeContentsForScroller (scrollerVisibleArea);

		while (!scroller.validSize) {
			yield return 0;
		}

		// Paging step equals one page width, since every page was just sized to the visible area.
		scroller.pageAt = scrollerVisibleArea.width;

		scrollerVisibleArea.ExpandWidthToFillParent (parent);
			
		// Raised so other anchored UI reacts to the widened area; bounds are synced a frame later,
		// after that layout has run.
		UICamera.onScreenResize ();

		yield return 0;

		scroller.SyncBounds ();
	}
}
