/*
 * Sets the UI root's active height from the screen height, divided by 2 or 3 on high-DPI screens,
 * and can take that height from a shared scaler found under the startup manager. When the rounded
 * height changes, each target widget is resized to the screen's aspect ratio at that height, the
 * anchors beneath it are updated and the panels under this root are refreshed.
 * GetPixelSizeAdjustment then scales by the ratio of the active height to the requested height.
 */
using UnityEngine;

public class DisplayScaler : UIRoot
{
	//######################################################
	// Member Variables
	//######################################################

	protected static DisplayScaler global;
	/// <summary>
	/// Last rounded height; targets are resized only when this changes, and Reposition reuses it.
	/// </summary>
	protected int apparentHeight;

	public bool useDefaultSettings = true;

	public bool considerDPI = true;

	public UIWidget[] targets = new UIWidget[0];

	//######################################################
	// Public Functions
	//######################################################

	protected virtual float MakeHeight()
	{
		float height = GetMainGameViewSize().y;

		if (considerDPI) {
			height *= DPIScale();
		}

		return height;
	}

	protected Vector2 GetMainGameViewSize ()
	{
		return NGUITools.screenSize;
	}

	/// <summary>
	/// Example: 480 dpi gives 1/3, 320 dpi gives 1/2 and 160 dpi gives 1, so a 1920-pixel-high
	/// screen at 480 dpi yields an active height of 640.
	/// </summary>
	protected float DPIScale (float dpi)
	{
		if (dpi > 400) {
			return 1f / 3f;
		}
		else if (dpi > 240) {
			return 1f / 2f;
		}
		else {
			return 1;
		}
	}

	protected float DPIScale ()
	{
		return DPIScale (CurDPI ());
	}

	protected float CurDPI()
	{
		return Screen.dpi;
	}

	//######################################################
	// Override Functions
	//######################################################

	protected override float GetActiveHeight ()
	{
		float height = MakeHeight ();

		bool usedGlobal = false;
		// The global instance skips this block and uses its own MakeHeight.
		if (useDefaultSettings && this != global)
		{
			if (global == null)
			{
				StartupManager manager = StartupManager.FindInstance ();
				if (manager != null)
				{
					global = manager.gameObject.GetComponentInChildren<ConstantDimensionDisplayScaler> (); 
				}
			}

			if (global != null)
			{
				height = global.MakeHeight ();
				usedGlobal = true;
			}
		}
		
		int iheight = Mathf.CeilToInt (height);
		if (apparentHeight != iheight)
		{
			apparentHeight = iheight;

			Vector2 size = GetMainGameViewSize();

			Log.Debug<DisplayScaler>("{4} new active height {1} based on {0}@{2}dpi{3}",
			          size,
			          iheight,
			          CurDPI(),
			          usedGlobal ? " using global DisplayScaler" : string.Empty,
			          gameObject.transform.root.gameObject.name
			);

			// The width keeps the screen's aspect ratio: a 1080x1920 screen at height 640 gives
			// ceil(1080 * 640 / 1920) = 360.
			UpdateTargets(
				Mathf.CeilToInt (size.x * height / size.y),
				iheight
			);
		}
		
		return height;
	}

	public override float GetPixelSizeAdjustment (int height)
	{
		// Example: an active height of 640 against a height of 1280 gives 0.5.
		return (float)activeHeight / (float) height;
	}


	//######################################################
	// Private Functions
	//######################################################

	protected void UpdateTargets(int width, int height)
	{
		foreach (var target in targets) {
			if (target == null) {
				continue;
			}
			target.width = width;
			target.height = height;
			
			Transform[] kids = target.transform.GetAllChildrenRecursively();
			// Ten passes over all descendants let anchors that depend on other anchored widgets
			// settle, even when a child is visited before the widget it follows.
			for (int i = 0; i < 10; ++i) {
				foreach (Transform kid in kids) {
					UIWidget kidWidget = kid.GetComponent<UIWidget>();
					if (kidWidget != null) {
						kidWidget.UpdateAnchors();
					}
				}
			}

			foreach (UIPanel panel in this.GetComponentsInChildren<UIPanel>()) {
				panel.Refresh();
			}
		}
	}

	[ContextMenu ("Execute")]
	public void Reposition()
	{
		// Runs the height logic first so apparentHeight is current, then resizes the targets even
		// if the height did not change.
		GetActiveHeight ();

		Vector2 size = GetMainGameViewSize();

		UpdateTargets(
			Mathf.CeilToInt (size.x * apparentHeight / size.y),
			Mathf.CeilToInt (apparentHeight)
		);
	}
}
