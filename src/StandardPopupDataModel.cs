/*
 * Holds the text and button actions for the standard popup scene. Instances come only from the
 * static factories, because the constructor is protected. Full sets the scene and every field, and
 * the other factories pass fixed labels to it; a null left label means a single-button popup, and
 * the obsolete factories hard-code English text. The controller reads these fields at start and
 * then calls CallExtraStart so subscribers can adjust the view.
 */
using System;

public class StandardPopupDataModel : PopupController.Model
{
	public delegate void ExtraStartProc (StandardPopupController parent, StandardPopupDataModel model);
    /// <summary>
    /// Subscribers run after the controller has filled in its labels and started the intro
    /// animation.
    /// </summary>
    public event ExtraStartProc extraSetup;

	public string title;
	public string message;
	public string leftLabel;
	public string rightLabel;
	/// <summary>
	/// Either action may be null; the button then only closes the popup.
	/// </summary>
	public Action leftAction;
	public Action rightAction;

	/// <summary>
	/// Protected so that instances come through the factories, which always set scene.
	/// </summary>
	protected StandardPopupDataModel ()
	{
	}

	public static StandardPopupDataModel Full(string title,
	                                          string message,
	                                          string leftLabel,
	                                          Action leftAction,
	                                          string rightLabel,
	                                          Action rightAction)
	{
		return new StandardPopupDataModel {
			scene = SceneRegistry.Scene.StandardPopupScene,
			title = title,
			message = message,
			leftLabel = leftLabel,
			leftAction = leftAction,
			rightLabel = rightLabel,
			rightAction = rightAction
		};
	}

	[Obsolete ("Use your project's localized versions instead")]
	public static StandardPopupDataModel CancelOk(string title, string message,
	                                              Action okAction,
	                                              Action cancelAction = null)
	{
		// Cancel goes on the left and OK on the right; a null cancelAction makes Cancel only close
		// the popup.
		return Full(title, message, "Cancel", cancelAction, "OK", okAction);
	}

	[Obsolete ("Use your project's localized versions instead")]
	public static StandardPopupDataModel NoYes(string title, string message,
	                                           Action yesAction,
	                                           Action noAction = null)
	{
		return Full(title, message, "No", noAction, "Yes", yesAction);
	}

	public static StandardPopupDataModel One(string title, string message,
		string buttonLabel,
		Action buttonAction)
	{
		// A null left label makes the controller hide the left button and centre this one.
		return Full(title, message, null, null, buttonLabel, buttonAction);
	}

	[Obsolete ("Use your project's localized versions instead")]
	public static StandardPopupDataModel Ok(string title, string message)
	{
		return Full(title, message, null, null, "OK", null);
	}

	[Obsolete ("Use your project's localized versions instead")]
	public static StandardPopupDataModel Ok(string title, string message, Action okAction)
	{
		return Full(title, message, null, null, "OK", okAction);
	}

	[Obsolete ("Use your project's localized versions instead")]
	public static StandardPopupDataModel NetworkError(Action retry)
	{
		// Quit sits on the left, so the hardware back button, which triggers the left choice,
		// quits.
		return Full("Cannot Connect", "Would you like to try again?",
			"Quit", QuitUtility.Quit,
			"Retry", retry
		);
	}

	[Obsolete ("Use your project's localized versions instead")]
	public static StandardPopupDataModel NetworkErrorNonFatal(Action okAction)
	{
		return Ok("Cannot Connect", "Please try again later.", okAction);
	}

	[Obsolete ("Use your project's localized versions instead")]
	public static StandardPopupDataModel Maintenance(string message)
	{
		return Ok("We'll be Right Back", message, QuitUtility.Quit);
	}

	[Obsolete ("Use your project's localized versions instead")]
	public static StandardPopupDataModel OutOfSync(Action okAction)
	{
		return Ok("Out of Sync", "Please wait while your account is synchronized.",
			okAction);
	}

	public void CallExtraStart (StandardPopupController parent, StandardPopupDataModel model)
	{
		// The event is null when nothing has subscribed.
		if (extraSetup != null) {
			extraSetup (parent, model);
		}
	}
}
