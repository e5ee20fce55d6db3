using UnityEngine;

/// <summary>
/// A link that opens a web page in the site screen: the data model's string setting named siteCode
/// gives the address, defaultAddress when it has none.
/// </summary>
public class GotoSite : MonoBehaviour
{
	public string siteCode;
	public string defaultAddress;

	void OnClick()
	{
		NavStack.RequestPush(new SiteController.NavEntry() { siteCode = siteCode, defaultAddress = defaultAddress });
	}
}
