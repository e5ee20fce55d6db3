/*
 * Handles the back action: a click or Escape press forwards OnBackButton to an assigned target if
 * there is one. Otherwise it pops the current scene, or asks the player to confirm quitting when
 * no popup is open and no scene can be popped.
 */
using UnityEngine;
using System;

public class BackButton : MonoBehaviour
{
    public GameObject alternateTarget;
    float lastClickTime;

    void OnClick()
    {
        // Presses within 0.75 seconds of the last accepted press are ignored.
        if(Time.time - lastClickTime < 0.75f)
        {
            return;
        }
        lastClickTime = Time.time;

        if (alternateTarget)
        {
            // RequireReceiver makes Unity log an error if the target has no OnBackButton method.
            alternateTarget.SendMessage("OnBackButton", SendMessageOptions.RequireReceiver);
        }
        else if (PopupManager.PopupCount == 0 && !SceneTransitionManager.PopScene())
        {
            ConfirmQuitApplication();
        }
    }
    
    public static void ConfirmQuitApplication()
    {
        PopupManager.Show(StandardPopupDataModel.CancelOk(
            "Quit",
            "Do you really want to quit the game?",
            () => {
                QuitUtility.Quit();
            }
        ));
    }

    static Action adr;
    void Update()
    {
        // Escape only counts when UI input isn't blocked and no popup is showing.
        if(Input.GetKeyDown(KeyCode.Escape) 
        && !UICamera.IsBlockingInput()
        && PopupManager.PopupCount == 0)
        {
            OnClick();
        }
    }
}
