/*
 * Shows a localized modal and holds the sequence until its button closes it. Run translates the
 * title, message and button text through the scene's TranslateScene. It then shows either a
 * one-button modal or an image modal carrying the suit's icon. Both get the finish callback, which
 * sets isDone, and the loop then polls each frame. Start only logs a missing suit id, while Run
 * reports a missing skin itself.
 */
using System;
using System.Collections;
using UnityEngine;

using Holoville.HOTween;
using TaltaDor.DataModel;

/// <summary>
/// Show a popup and wait for closure before continuing. 
/// </summary>
public class CinemaShowPopUp : CinemaAction
{
    public
    enum PopupType
    {
        OneButtonPopup = 0,
        ImagePopup
    }

    [Header("Popup Info")]

    public
    string title = string.Empty;
    
    public
    string message = string.Empty;
    
    public
    string buttonText = string.Empty;
    
    public
    PopupType popupType;
    
    [Header("Image Popup")]
    
    public
    string suitId = string.Empty;
    
    void Start()
    {
        if (popupType == PopupType.ImagePopup && string.IsNullOrEmpty(suitId))
        {
            Log.Error("{0} '{1}' can't create {2}: must have a suit id", 
                      GetType().Name, name, popupType);
        }
    }

    public
    override IEnumerator Run()
    {
        // Translation needs TranslateScene, which exists only once the scene is ready. Without it
        // nothing is shown and the action ends.
        if (PerSceneSingleton<TranslateScene>.Instance == null)
        {
            Log.Error("{0} '{1}' tried to popup '{2}' but the scene was not ready. " +                      
                      "Try adding a {3} before the popup.",             
                      GetType().Name, name, title, 
                      typeof(CinemaWaitForSceneTransition).Name);

            yield break;
        }

        bool isDone = false;

        string titleLocalized = PerSceneSingleton<TranslateScene>.Instance.Get(title);
        string msgLocalized = PerSceneSingleton<TranslateScene>.Instance.Get(message);
        string buttonLocalized = PerSceneSingleton<TranslateScene>.Instance.Get(buttonText);

        // Only this callback sets isDone, so a popup whose button never fires keeps the sequence
        // waiting.
        Action finish = () => { isDone = true; };

        switch (popupType)
        {
            // standard one-button popup

            case PopupType.OneButtonPopup :
                PopupManager.Show(Modals.One(titleLocalized, msgLocalized, buttonLocalized, finish));
                break;

            // fancy popup with an image displayed (ie, a Skin Icon)

            case PopupType.ImagePopup :
                {
                    CharacterSkin skin = null;
                    Model.Instance.Skins.TryGetValue(suitId, out skin);

                    if (skin == null)
                    {
                        Log.Error("{0} '{1}' couldn't find suit data for suit id '{2}'",
                                  GetType().Name, name, suitId);
                        // Ending here skips the wait, so the sequence moves on with no popup
                        // shown.
                        yield break;
                    }

                    PopupManager.Show(

                        ImagePopupController.One(
                            titleLocalized,
                            msgLocalized,
                            buttonLocalized,
                            skin.Icon,
                            finish)
                    );
                }
                break;
        }

        while (!isDone)
        {
            yield return null;
        }
    }
}
