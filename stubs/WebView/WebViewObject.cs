// Stand-in for the native web view plugin (WebViewObject): shows nothing and loads nothing;
// keeps the address, visibility and screen margins the game sets.
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public string url;
	public bool visibility;
	public int left;
	public int top;
	public int right;
	public int bottom;

	public void RequestURL(string p_url)
	{
		url = p_url;
	}

	public void SetVisibility(bool p_visibility)
	{
		visibility = p_visibility;
	}

	/// <summary>Margins in pixels from the screen's edges.</summary>
	public void SetOffset(int p_left, int p_top, int p_right, int p_bottom)
	{
		left = p_left;
		top = p_top;
		right = p_right;
		bottom = p_bottom;
	}
}
