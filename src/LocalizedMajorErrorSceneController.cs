/*
 * Builds and shows one popup for a major error, translating its text through TranslateManager when
 * an instance is found and otherwise falling back to English literals or the raw code and message.
 * The Retry situation gets two buttons: retry runs doneAction and quit calls QuitUtility.Quit.
 * Other situations get one button that runs doneAction, or quits when the situation is Fatal. The
 * popup on screen is kept in curPopupModel so that a newer call hides it first, and every button
 * clears it.
 */
using UnityEngine;

public class LocalizedMajorErrorSceneController: Singleton<LocalizedMajorErrorSceneController>
{
    StandardPopupDataModel curPopupModel;
    public void Handler(MajorErrorManager.Situation situation, System.Action doneAction, string code, string message)
    {
        System.Action retry = delegate() { curPopupModel = null; doneAction();  };

        // Cuts the message at the first "\n  at " only when that marker is past index 10, so a
        // message that starts with it is kept whole, and a missing marker (-1) leaves it
        // unchanged.
        int cut = message.IndexOf("\n  at ");
        if (cut > 10)
        {
            message = message.Substring(0, cut);
        }

        Singleton<TranslateManager>.Instantiate();

		StandardPopupDataModel popModel = null;
        if (situation == MajorErrorManager.Situation.Retry)
        {
			string title = "Try again?";
			string retryBtn = "Retry";
			string quitBtn = "Quit";
			string text = message;
			if (Singleton<TranslateManager>.FindInstance() != null)
			{
				title = Singleton<TranslateManager>.Instance.Get("major_error_retry_title");
				retryBtn = Singleton<TranslateManager>.Instance.Get("major_error_retry_label");
				quitBtn = Singleton<TranslateManager>.Instance.Get("major_error_quit_label");
				// The Retry text is looked up with the message itself as the key.
				text = Singleton<TranslateManager>.Instance.Get(message);
			}

			popModel = StandardPopupDataModel.Full(title, text, retryBtn, retry, quitBtn, delegate() { curPopupModel = null; QuitUtility.Quit(); });
        }
        else
        {
			string title = code;
			string text = message;
			string okBtn = "Ok";
			if (Singleton<TranslateManager>.FindInstance() != null)
			{
				// The title key is built from the code, e.g. "OutOfSpace" gives
				// "major_error_OutOfSpace_title"; only "OutOfSpace" and "Error" also replace the
				// text.
				title = Singleton<TranslateManager>.Instance.Get("major_error_" + code + "_title");
				okBtn = Singleton<TranslateManager>.Instance.Get("default_ok_label");
				switch (code)
				{
				case "OutOfSpace":
					text = Singleton<TranslateManager>.Instance.Get("major_error_OutOfSpace_message");
					break;
				case "Error":
					text = Singleton<TranslateManager>.Instance.Get("major_error_downloading_message");
					break;
				}
			}

            if (situation == MajorErrorManager.Situation.Fatal)
            {
                // For Fatal the single button quits instead of running doneAction.
                retry = delegate() { curPopupModel = null; QuitUtility.Quit(); };
                if (Singleton<TranslateManager>.FindInstance() != null)
                {
                    okBtn = Singleton<TranslateManager>.Instance.Get("major_error_quit_label");
                }
            }

            popModel = StandardPopupDataModel.Full(title, text, null, null, okBtn, retry);
        }

        // Hides the earlier popup so only one major-error popup is shown.
        if (curPopupModel != null)
        {
            PopupManager.Hide(curPopupModel);
        }
        curPopupModel = popModel;
        PopupManager.Show(popModel);
    }
}
