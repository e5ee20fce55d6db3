/*
 * Logs each enable and disable, with this object as the log context.
 */
using UnityEngine;

public class DebugWhoEnabledMe : MonoBehaviour
{
	private void OnEnable ()
	{
		Debug.Log("Who enabled me?!?!", this);
	}

	private void OnDisable ()
	{
		Debug.Log("Who disabled me?!?!", this);
	}
}
