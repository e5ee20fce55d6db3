/*
 * Scene controller with inspector slots for three login buttons and a public handler for each
 * login choice.
 */
using UnityEngine;
using TaltaDor;
using TaltaDor.DataModel;
using TaltaDor.Profile;
using Holoville.HOTween;

public class LoginSceneController : SceneControllerBase 
{
	
	public ButtonController facebookButton;
	public ButtonController skipButton;
	public ButtonController mobageButton;

	public void OnFacebookLogin() {

	}

	public void OnSkipLogin()
	{
	}

	public void OnMobageLogin()
	{
	}

	private void SetButtonsEnabled(bool enabled) {
		
	}

}
