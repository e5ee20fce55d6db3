using System;


/// <summary>
/// Shows one popup per major error; a newer error replaces the popup still on screen.
/// </summary>
public class MajorErrorSceneController : Singleton<MajorErrorSceneController>
{
	private StandardPopupDataModel curPopupModel;

	public void Handler(MajorErrorManager.Situation situation, Action doneAction, string code, string message)
	{
		// Clears the tracked popup before running the caller's callback so a later error does not
		// try to hide a closed popup.
		System.Action done = delegate {
			curPopupModel = null;
			doneAction();
		};

		// message can come back with callstack depending on compile settings,
		// remove this to make it not look so much like a c# crash
		int idx = message.IndexOf ("\n  at ");
		// Only cut when some text precedes the trace, so a message that is mostly trace is not
		// reduced to almost nothing.
		if (idx > 10) {
			message = message.Substring (0, idx);
		}

		StandardPopupDataModel model = null;
		switch (situation) {
			case MajorErrorManager.Situation.Retry:
				model = StandardPopupDataModel.Full (
					"Try again?",
					message,
					"Retry", done,
					"Quit", delegate {
						curPopupModel = null;
						QuitUtility.Quit ();
					}
				);
				break;
			default:
				model = StandardPopupDataModel.Ok (
					code,
					message,
					done
				);
				break;
		}

		// Hide the previous error first so popups never stack.
		if (curPopupModel != null)
		{
			PopupManager.Hide (curPopupModel);
		}

		curPopupModel = model;
		PopupManager.Show (model);
	}
}
