/*
 * Runs the profile management subscreen: it shows the player's gamertag and squad icon, edits and
 * saves a new gamertag through the lobby server, and links or loads an account through the LCD
 * manager. OnReady prepares the scroller and icon, then registers the gamertag response handler
 * that OnDestroy removes. Each response goes first to EditTag to update validity and errors; when
 * a save is pending and the response names that tag, the editor closes and the loading block
 * lifts. While editing, EditTag polls the input and asks the server to validate only after the
 * text has been stable for minSecsBetweenServerChecks.
 */
using System.Collections;
using System.Collections.Generic;
using TaltaDor;
using TaltaDor.Profile;
using UnityEngine;

public class ProfileManageController : HamburgerSubscreen<ProfileManageController>
{
    public CamScroller scroller;
    public UISpriteProxy playerIcon;
    public UILabel gamertag;
    /// <summary>
    /// Filled from the profile in OnReady.
    /// </summary>
    string originalTag;
    /// <summary>
    /// Tag sent by OnSaveTag and awaited; it stays non-null until a response carrying the same tag
    /// arrives.
    /// </summary>
    string waitingToSave;
    int waitingLoader;

    [System.Serializable]
    public class EditTag
    {
        public UIInput inputField; // Store a UIInput object, not UITextField, which doesn't exist any more
        public UILabel gamertag;
        public UILabel errorLabel;
        public ButtonController okController;
        public UIToggle validDisplay;
        int minChars;
        int maxChars;

        public float minSecsBetweenServerChecks = 1;
        /// <summary>
        /// Starts at float.MaxValue so Time.time minus it is far below the delay and no check is
        /// sent before the first edit.
        /// </summary>
        float lastChange = float.MaxValue;
        /// <summary>
        /// Far in the past, so setting lastChange to this passes the delay check on the next frame.
        /// </summary>
        float dontChange = -10000;
        bool gotValidationResponse;

        /// <summary>
        /// Coroutine that runs while the edit panel is active, checking each frame and sending at
        /// most one validation request at a time, waiting for its answer before going on. The field
        /// starts empty when the shown label equals the player's stored tag, otherwise it holds the
        /// label text.
        /// </summary>
        public IEnumerator BeginEdits(UILabel initialText)
        {
            if(initialText.text != SessionManager.Instance.GetGamerTag(SessionManager.Instance.UserProfile.PlayerId))
            {
                inputField.value = initialText.text;
            }
            else
            {
                inputField.value = string.Empty;
            }
            Log.Debug("BeginEdits {0} {1} {2}", initialText.text, SessionManager.Instance.GetGamerTag(SessionManager.Instance.UserProfile.PlayerId), inputField.value);
            minChars = TaltaDor.DataModel.Model.Instance.GetIntSetting(TaltaDor.DataModel.Model.Setting.gamerTagMinLength);
            maxChars = TaltaDor.DataModel.Model.Instance.GetIntSetting(TaltaDor.DataModel.Model.Setting.gamerTagMaxLength);

            // A non-empty starting value counts as valid, so OK is enabled at once; an empty one
            // disables it.
            OnGamertagSetResponse(new GamerTagSetResponse { Success = !string.IsNullOrEmpty(inputField.value) }); //Init valid toggle

            gamertag.gameObject.SetActive(true);
            UnityEngine.TouchScreenKeyboard.hideInput = false;
            // The change handler is added only when the input has none, so repeated edits do not
            // stack handlers.
            if(inputField.onChange.Count == 0)
                inputField.onChange.Add(new EventDelegate(OnChangedTag));
            inputField.isSelected = true; //show the keyboard
            string lastInput = gamertag.text;
            while (gamertag.gameObject.activeSelf)
            {
                yield return 0;
                var diff = Time.time - lastChange;

                if (Time.time - lastChange < minSecsBetweenServerChecks)
                { //if the tag was changed too recently, skip this update
                    continue;
                }
                var text = inputField.value;
                // Unchanged or too short text is never sent; the short case is already reported by
                // OnChangedTag.
                if (text == lastInput)
                {
                    continue;
                }
                if (text.Length < minChars)
                {
                    continue;
                }
                lastInput = text;
                Log.Debug("Asking server to verify {0} (diff {1})", text, diff);
                gotValidationResponse = false;
                SessionManager.Instance.LobbyServerConnection.SendServerMessageAsync(
                    new GamerTagSetRequest 
                    {
                        Text = text,
                        Lang = TranslateManager.Instance.GetLanguage().Substring(0,2),
                        ValidateOnly = true
                    });
                // gotValidationResponse is set in OnGamertagSetResponse, which the outer
                // controller calls when the server answers.
                while (!gotValidationResponse)
                {
                    yield return 0;
                }
                // Restarts the delay after each answer; the next request also needs text different
                // from lastInput.
                lastChange = Time.time;
            }
        }

        /// <summary>
        /// Reports length errors locally with the configured limits; in-range text only records the
        /// change time, leaving validation to the BeginEdits loop.
        /// </summary>
        public void OnChangedTag()
        {
            var change = UIInput.current.value;
            Log.Debug("OnChangedTag {0}", change);
            if (change.Length < minChars)
            {//need to have enough characters
                OnGamertagSetResponse(new GamerTagSetResponse { Success = false, MsgCode = "gamer_tag_too_short", MsgParameter = minChars.ToString() });
                lastChange = dontChange; // present this error right away, don't bother the server
                return;
            }
            if (change.Length > maxChars)
            {//can't have too many characters
                OnGamertagSetResponse(new GamerTagSetResponse { Success = false, MsgCode = "gamer_tag_too_long", MsgParameter = maxChars.ToString() });
                lastChange = dontChange; // present this error right away, don't bother the server
                return;
            }
            lastChange = Time.time;//no fancy validation rules locally, check if the new tag is okay on the server
        }

        public void OnGamertagSetResponse(GamerTagSetResponse response)
        {
            gotValidationResponse = true;
            validDisplay.value = response.Success;
            okController.Enable(response.Success);
            // A null message code is replaced with empty so the translation lookup gets a string.
            if (null == response.MsgCode)
            {
                response.MsgCode = string.Empty; // if completely null, show an ampty message, don't go back to keys
            }
            if (!response.Success)
            {
                // The translated message is a format string whose {0} is the response's parameter,
                // such as the length limit.
                errorLabel.text = string.Format(PerSceneSingleton<TranslateScene>.Instance.Get(response.MsgCode),response.MsgParameter);
            }
            else
            {
                errorLabel.text = string.Empty;
            }
        }

        public void Close()
        {
            gamertag.gameObject.SetActive(false);
        }
    }
    public EditTag editTagController;

    /// <summary>
    /// Called as we enter the screen
    /// </summary>
    public IEnumerator OnReady()
    {
        scroller.camera.enabled = false;
        editTagController.gamertag.gameObject.SetActive(false);
        while(!scroller.validSize)
        {
            yield return 0;
        }
        scroller.SyncBounds();
        scroller.JumpToValue(0);
        // Setting the upper bound to the lower one pins the view at its top.
        scroller.maxValue = scroller.minValue; //Don't allow scrolling down, even if everything fits

        var profile = SessionManager.Instance.UserProfile;
        originalTag = profile.GamerTag;
        gamertag.text = profile.GamerTag;

        // The icon is the skin of the first squad member's suit, and the screen waits for it to
        // load before showing.
        var suitId = profile.SuitForCharacter((TaltaDor.DataModel.CharacterId)profile.Squad[0]);

        TaltaDor.DataModel.CharacterSkin suit;
        if(TaltaDor.DataModel.Model.Instance.Skins.TryGetValue(suitId.Value, out suit))
        {
            playerIcon.ChangeAsset(suit.Icon);
            while(!playerIcon.isReady)
            {
                yield return 0;
            }
        }

        // Registered only after the icon is ready; responses before this point are not handled by
        // this screen.
        SessionManager.Instance.lobbyResponseProcessor.AddHandler(ProfileConstants.moduleId, MessageType.GamerTagSetResponse, OnGamertagSetResponse);

        HideSubscreenOnLoad.Show(gameObject);

        scroller.camera.enabled = true;
    }
    public override void OnDestroy()
    {
        SessionManager.Instance.lobbyResponseProcessor.RemoveHandler(ProfileConstants.moduleId, MessageType.GamerTagSetResponse, OnGamertagSetResponse);
        base.OnDestroy();
    }

    void OnGamertagSetResponse(MessageRegistry.Message m)
    {
        var typedMessage = m.body as GamerTagSetResponse;
        if (null == typedMessage)
        {
            return;
        }
        editTagController.OnGamertagSetResponse(typedMessage);
        if (null != waitingToSave)
        {
            // Only a response naming the pending tag finishes the save; validation answers for
            // other text leave the loader up.
            if (null != typedMessage.GamerTag && waitingToSave == typedMessage.GamerTag)
            {
                waitingToSave = null;
                editTagController.Close();
                LoadingPopupManager.Unblock(waitingLoader);
                gamertag.text = typedMessage.GamerTag;
            }
        }
    }

    public void OnEditGamertag()
    {
        StartCoroutine(editTagController.BeginEdits(gamertag));
    }

    public IEnumerator OnLink()
    {
        // The critical section is entered before linking, and the callback exits it on both the
        // error and success paths.
        yield return StartCoroutine(LCDManager.Instance.EnterLCDCriticalSection());
        LCDManager.Instance.User.LinkAccount((LCD.LCDError error) =>
        {
            if (error != null)
            {
                Log.Error("Error occured during OnLink() : {0}", error.errorMessage);
            }
            else
            {
                Log.Debug("OnLink() success");
            }

            LCDManager.Instance.ExitLCDCriticalSection();
        });
    }

    public IEnumerator OnLoad()
    {
        yield return StartCoroutine(LCDManager.Instance.EnterLCDCriticalSection());
        LCDManager.Instance.User.LoadAccount((long newUserId, long oldUserId, LCD.LCDError error) =>
        {
            if (error != null)
            {
                Log.Error("Error occured during OnLoad() : {0}", error.errorMessage);
            }
            else if (newUserId == -1 && oldUserId == -1)
            {
                Log.Error("Error occured during OnLoad() : newUserId = {0}, oldUserId = {1}", newUserId, oldUserId);
            }
            else
            {
                Log.Debug("OnLoad() success newUserId = {0}, oldUserId = {1}", newUserId, oldUserId);
                // A different user id means another account was loaded, and the only choice
                // offered is quitting the app.
                if (newUserId != oldUserId)
                {
                    PopupManager.Show(Modals.One("profile_load_account_title", "profile_load_account_body", "game_quit_label", () =>
                        {
                            Application.Quit();
                        }));
                }
            }

            LCDManager.Instance.ExitLCDCriticalSection();
        });
    }

    public void OnSaveTag()
    {
        Log.Debug("OnSaveTag");
        // The block is lifted in OnGamertagSetResponse when the server returns this same tag.
        waitingLoader = LoadingPopupManager.Block();
        waitingToSave = editTagController.inputField.value;
        SessionManager.Instance.LobbyServerConnection.SendServerMessageAsync(
            new GamerTagSetRequest 
            {
                Text = waitingToSave,
                Lang = TranslateManager.Instance.GetLanguage().Substring(0,2),
                ValidateOnly = false
            });
    }
    public void OnCancelTag()
    {
        Log.Debug("OnCancelTag");
        editTagController.Close();
    }

}
