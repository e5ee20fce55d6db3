using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Wait for the user to tap or click a trackable UI widget instance.
/// </summary>
public class CinemaWaitForGuiInput : CinemaAction
{
    /// <summary>
    /// NGUI widget to be tapped. Leave empty to allow tapping anywhere 
    /// on the screen. If id is not empty, the widget must have a ReferenceKey component.
    /// </summary>
    [Tooltip("NGUI widget to be tapped. Leave empty to allow tapping anywhere on the screen. " +
             "If id is not empty, the widget must have a ReferenceKey component.")]
    public
    string widgetReferenceKeyId;

    /// <summary>
    /// NGUI message to send when the widget is tapped. 
    /// Leave empty to do nothing.
    /// </summary>
    [Tooltip("NGUI message to send when the widget is tapped. Leave empty to do nothing.")]
    public
    string messageToBroadcast = "OnClick";
    
    /// <summary>
    /// If the input results in a scene change, it is wise to enable this 
    /// option to avoid race condition problems. Note that further input 
    /// will remain blocked until this completes.
    /// </summary>
    [Tooltip("If the input results in a scene change, it is wise to enable this option " +
             "to avoid race condition problems. Note that further input will remain blocked " +
             "until this completes.")]
    public
    bool deferMessageToEndOfSequence;
    
    private
    GameObject widgetToTap;

    private
    bool isTouching;

    private
    RaycastHit touchHit;

    private
    Touch lastTouch;

    public
    override IEnumerator Run()
    {
        if (!string.IsNullOrEmpty(widgetReferenceKeyId))
        {
            widgetToTap = FindObjectByRefKey(widgetReferenceKeyId);
        }

        // if something wrong happened with the reference key gameobject, 
        // let's not attempt to broadcast

        if (widgetToTap == null)
        {
            // With no target widget, no message is sent; the tap only ends the wait.
            messageToBroadcast = string.Empty;
        }

        // UI input stays blocked until doIt or the else branch runs, so the tap does not also
        // reach other widgets.
        UICamera.StartBlockingInput();

        // Both touch input and mouse clicks are checked; either one ends the wait.
        while (!WaitForTap() && !WaitForClick())
        {
            yield return null;
        }

        if (widgetToTap != null && !string.IsNullOrEmpty(messageToBroadcast))
        {
            Action doIt = () => 
            {
                UICamera.StopBlockingInput();
                widgetToTap.BroadcastMessage(messageToBroadcast);
            };

            if (deferMessageToEndOfSequence)
            {
                // When deferred, input stays blocked and the message is sent only when the
                // sequence finishes; this expects a CinemaSequencer on the parent.
                transform.parent.GetComponent<CinemaSequencer>().AddFinisher(doIt);
            }
            else
            {
                doIt();
            }
        }
        else
        {
            UICamera.StopBlockingInput();
        }
    }

    /// <summary>
    /// Returns true on the frame all fingers lift, using where the first touch started.
    /// </summary>
    private
    bool WaitForTap()
    {
        int touchCount = Input.touchCount;

        if (touchCount > 0)
        {
            if (!isTouching)
            {
                isTouching = true;
                lastTouch = Input.GetTouch(0);
            }
        }
        else
        {
            if (isTouching)
            {
                isTouching = false;
                return IsInputOnTarget(lastTouch.position);
            }
        }

        return false;
    }

    private
    bool WaitForClick()
    {
        bool clicked = Input.GetMouseButtonUp(0);

        if (clicked)
        {
            return IsInputOnTarget(Input.mousePosition);
        }

        return false;
    }
    
    private
    bool IsInputOnTarget(Vector3 position)
    {
        // The raycast doesn't always work when i wanted it to... it doesn't 
        // see dead UI elements at least, but i wanted it so that all valid UI elements 
        // would work, so using OnClick gets all the button fx

        bool wasHit = UICamera.Raycast(position);

        if (wasHit == false)
        {
            return false;
        }

        touchHit = UICamera.lastHit;

        // With no target widget, any hit on the UI counts.
        if (widgetToTap == null ||
            (touchHit.collider != null && touchHit.collider.gameObject == widgetToTap))
        {
            return true;
        }

        return false;
    }
}
