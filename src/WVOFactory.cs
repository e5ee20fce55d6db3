using UnityEngine;

/// <summary>
/// Makes the native web view that a WebView_NGUI page shows, on an object of its own.
/// </summary>
public static class WVOFactory
{
	public static WebViewObject getWebViewObject()
	{
		return new GameObject("WebViewObject").AddComponent<WebViewObject>();
	}
}
