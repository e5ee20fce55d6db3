/*
 * Keeps a native web view overlaid on this widget's screen rectangle. The view is created lazily,
 * at start or on first WebView access and only in play mode; it then loads defaultUrl and follows
 * the widget's size changes. ViewVisible shows or hides the view, and when slowDownUnity is set it
 * lowers the game's frame rate while the view is shown and restores the saved rate afterwards.
 * Transition messages and disabling toggle visibility.
 */
using UnityEngine;

public class WebView_NGUI : UIWidget
{
	public string defaultUrl;

	//######################################################
	// Member Variables
	//######################################################

	WebViewObject webView;
	/// <summary>
	/// Requested visibility; it is tracked even before the view exists and is applied when the view
	/// is created.
	/// </summary>
	bool viewVisible;

	public bool slowDownUnity = true;
	public int slowFramerate = 15;
	/// <summary>
	/// Frame rate restored when the view hides; overwritten with the current target when the view
	/// is created while the game is not slowed down.
	/// </summary>
	int savedFramerate = 60;

	//######################################################
	// Public Functions
	//######################################################

	public WebViewObject WebView
	{
		get 
		{
			Create();
			return webView;
		}
	}

	public bool ViewVisible
	{
		get 
		{
			return viewVisible;
		}
		
		set 
		{
			// Repeated sets are ignored, so the frame rate and the native view change once per
			// actual change.
			if (viewVisible == value) {
				return;
			}

			viewVisible = value;
			if (slowDownUnity) {
				// Example: with the defaults, showing sets 15 fps and hiding restores
				// savedFramerate, which is 60 unless Create recorded another target.
				Application.targetFrameRate = value ? slowFramerate : savedFramerate;
			}
			
			if (webView == null) {
				return;
			}

			webView.SetVisibility(viewVisible);
			if (viewVisible) {
				DimensionsChanged();
			}
		}
	}

	public void SetUrl(string url)
	{
		if (string.IsNullOrEmpty (url)) {
			return;
		}

		Log.Debug("Webview.SetUrl({0})", url);
		// Stored so a view created later loads this URL; an empty URL is ignored and leaves the
		// current one in place.
		defaultUrl = url;
		if (webView != null) {
			webView.RequestURL(url);
		}
	}

	//######################################################
	// Override Functions
	//######################################################
	
	protected override void OnStart ()
	{
		base.OnStart ();
		Create ();
	}

	//######################################################
	// Private Functions
	//######################################################
	
	void Create()
	{
		if (webView != null) {
			return;
		}

		if (!Application.isPlaying) {
			return;
		}

		// Skip recording when the slow rate is already in force, so the slow rate is not saved as
		// the one to restore.
		if (!(slowDownUnity && viewVisible)) {
			savedFramerate = Application.targetFrameRate;
		}

		webView = WVOFactory.getWebViewObject ();
		// Starts with the current ViewVisible state; later changes follow the setter.
		webView.SetVisibility (viewVisible);
		webView.transform.parent = transform;
		DimensionsChanged ();

		if (!string.IsNullOrEmpty(defaultUrl)) {
			webView.RequestURL(defaultUrl);
		}

		// Hooking onChange last means later widget changes re-run DimensionsChanged.
		onChange = DimensionsChanged;
	}

	void OnEndTransitionIn()
	{
        ViewVisible = true;
	}

	void OnBeginTransitionOut()
	{
        ViewVisible = false;
	}

	protected override void OnDisable ()
	{
        base.OnDisable ();
        ViewVisible = false;
	}

	void DimensionsChanged()
	{
		if (webView == null) {
			return;
		}

		if (!viewVisible) {
			return;
		}

		Camera camera = NGUITools.FindCameraForLayer (gameObject.layer);
		if (camera == null) {
			return;
		}

		// NGUI orders worldCorners bottom-left, top-left, top-right, bottom-right, so [1] is the
		// top-left corner and [3] the bottom-right.
		Vector3[] corners = worldCorners;
		
		for (int j = 0; j < 4; ++j)
		{
			corners[j] = camera.WorldToScreenPoint(corners[j]);
		}

		// These are gaps from each screen edge, with screen y counting up from the bottom.
		// myBottom is the gap from the top edge and myTop the gap from the bottom edge. Example:
		// on a 1080x1920 screen with corners at (100, 1800) and (980, 200), the values are 100,
		// 120, 100 and 200.
		int myLeft = (int) corners [1].x;
		int myBottom = Screen.height - (int) corners [1].y;
		int myRight = Screen.width - (int) corners [3].x;
		int myTop = (int) corners [3].y;

		Log.Debug ("DimensionsChanged {0} {1} {2} {3}", myLeft, myBottom, myRight, myTop);

		webView.SetOffset (myLeft, myBottom, myRight, myTop);
	}
}
