/*
 * Turns Escape key presses into back navigation. An open popup gets the first chance to handle the
 * press, and only if it declines is the navigation stack asked to pop.
 */
using UnityEngine;

public class BackButtonWatcher : Singleton<BackButtonWatcher>
{
	float lastKeyTime;

	//==============================================
	// Events
	//==============================================
	
	public virtual void OnBackButton()
	{
		if (PopupManager.HandleHardwareBackButton()) {
			return;
		}

		NavStack.RequestPop ();
	}

	//==============================================
	// Unity Methods
	//==============================================

	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape) && DebounceInput()) {
			OnBackButton ();
		}
	}

	//==============================================
	// Private Methods
	//==============================================

	bool DebounceInput()
	{
		// Presses within 0.75 seconds of the last accepted one are ignored, and a rejected press
		// does not restart the timer.
		if (Time.time - lastKeyTime < 0.75f) {
			return false;
		}

		lastKeyTime = Time.time;
		return true;
	}
}
