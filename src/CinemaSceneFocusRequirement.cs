using UnityEngine;

/// <summary>
/// True while this object is enabled, false otherwise.
/// </summary>
public class CinemaSceneFocusRequirement : CinemaRequirement
{
	/// <summary>
	/// Raising the change on enable and disable lets the Sequencer check its requirements again.
	/// </summary>
	void OnEnable()
	{
		canTrigger = true;
		Log.Debug("{0} FOCUS", name);
	}

	void OnDisable()
	{
		canTrigger = false;
		Log.Debug("{0} BLUR", name);
	}
}
