/*
 * On click, blocks UI input for 0.4 seconds, then unblocks it and opens url.
 */
using UnityEngine;
using System.Collections;

public class GotoURL : MonoBehaviour
{
	public string url;

	IEnumerator OnClick()
	{
		UICamera.StartBlockingInput();
		yield return new WaitForSeconds(0.4f);
		UICamera.StopBlockingInput();
		Application.OpenURL(url);
	}
}
