/*
 * Show and Hide switch every DebugUIBlocker object on or off, inactive ones included, but only
 * while AppConfig.showUIBlocking is on.
 */
using UnityEngine;

public class DebugUIBlocker : MonoBehaviour
{
	public static void Show ()
	{
		if (!AppConfig.showUIBlocking) return;

		var _blockers = Resources.FindObjectsOfTypeAll<DebugUIBlocker>();
		foreach (var _blocker in _blockers)
		{
			_blocker.gameObject.SetActive(true);
		}
	}

	public static void Hide ()
	{
		if (!AppConfig.showUIBlocking) return;

		var _blockers = Resources.FindObjectsOfTypeAll<DebugUIBlocker>();
		foreach (var _blocker in _blockers)
		{
			_blocker.gameObject.SetActive(false);
		}
	}
}
