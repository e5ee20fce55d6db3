// Stand-in for the native web view plugin (WebViewObject): shows nothing and loads nothing.
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public void RequestURL(string p_url)
	{
	}

	public void SetVisibility(bool p_visibility)
	{
	}

	/// <summary>Margins in pixels from the screen's edges.</summary>
	public void SetOffset(int p_left, int p_top, int p_right, int p_bottom)
	{
	}
}
