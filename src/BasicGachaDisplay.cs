/*
 * Shows a basic gacha offer with one free option and two paid options, and reports the player's
 * pick through a promise. SetOffer stores the offer, the promise and the parent tracker, fills the
 * shared offer display, the suit and skill previews and both paid option widgets, then starts a
 * coroutine that runs the free option's countdown. Each option handler saves the profile, builds a
 * PurchaseTracker, blocks UI input and validates the purchase. On success it sends a SpinGacha
 * message and resolves the promise. SetOffer must run before any handler, because the handlers
 * read the offer, promise and tracker it stores.
 */
using System.Collections;
using TaltaDor.DataModel;
using TaltaDor.Gacha;
using UnityEngine;

public class BasicGachaDisplay : MonoBehaviour
{
    /// <summary>
    /// Scene references for the free option: the wait and ready groups are switched against each
    /// other while the countdown label runs.
    /// </summary>
    [System.Serializable]
    public class FreePurchaseOption
    {
        public GameObject parent;
        public GameObject waitParent;
        public GameObject readyParent;
        public UILabel countdown;
    }

    /// <summary>
    /// Scene references for one paid option; a null option hides the whole group.
    /// </summary>
    [System.Serializable]
    public class PurchaseOption
    {
        public GameObject parent;
        public CurrencyCostDisplay costDisplay;
        public UILabel yieldLabel;

        /// <summary>
        /// The parent's active state follows whether the option exists; a null option hides it and
        /// stops here. If the translator or the data model is missing, the method returns with the
        /// group shown but its cost and yield left unchanged.
        /// </summary>
        public void SetOption(OfferCurrencyOption option)
        {
            parent.SetActive(option != null);
            if (option == null)
                return;

            TranslateScene translator = PerSceneSingleton<TranslateScene>.Instance;
            if (translator == null)
                return;

            Model        model = Model.Instance;
            if (model == null)
                return;

            if (costDisplay != null)
            {
                costDisplay.SetCost((TaltaDor.Profile.CurrencyId)option.CurrencyId, option.Cost);
            }
            
            if (yieldLabel != null)
            {
                // The translated template is loaded only when the label text has no "{0"
                // placeholder, so a template already set in the scene is kept. Either way the
                // placeholder is then filled with NumGiven, e.g. 10 for an option that gives ten
                // spins.
                if (!yieldLabel.text.Contains("{0"))
                {
                    yieldLabel.text = translator.Get("store_yield_basic_gacha_label");
                }
                yieldLabel.SetLocalizationParameters(new object[] { option.NumGiven });
            }
        }
    }

    public GeneralGachaDisplay  generalDisplay;
    public CharacterInfoDisplay suitDisplay;
    public SkillInfoDisplay     skillDisplay;
    public GameObject           modelDisplay;
    public GameObject           freeNotReady;
    public UILabel              guaranteedLabel;

    public FreePurchaseOption   freeOption;
    public PurchaseOption       smallOption;
    public PurchaseOption       largeOption;

    TaltaDor.Gacha.BasicGachaOffer  offer;
    Promise<PurchaseTracker>    response;
    PurchaseTracker             parentTracker;

    public Future<PurchaseTracker> SetOffer(TaltaDor.Gacha.BasicGachaOffer offer, TaltaDor.Profile.Profile player, PurchaseTracker parentTracker)
    {
        // A new promise is made on every call, and the handlers only resolve the latest one.
        response = new Promise<PurchaseTracker>();
        this.offer = offer;
        this.parentTracker = parentTracker;

        // Stops the previous offer's countdown so that two ManageFreeOption coroutines never
        // toggle the same wait and ready groups.
        StopAllCoroutines();

        if (freeNotReady != null)
        {
            freeNotReady.SetActive(false);
        }

        generalDisplay.SetOffer(offer.Basics);
        // firstSkin is set by GeneralGachaDisplay.SetOffer, which looks up the offer's first skin
        // in the data model.
        if (generalDisplay.firstSkin != null)
        {
            if (suitDisplay != null)
            {
                suitDisplay.SetAdvertisingSuit((CharacterSuitId)generalDisplay.firstSkin.SkinId);
            }
            CharacterSkin firstSkin;
            if (skillDisplay != null && TaltaDor.DataModel.Model.Instance!=null && TaltaDor.DataModel.Model.Instance.Skins.TryGetValue(generalDisplay.firstSkin.SkinId, out firstSkin))
            {
                // Only the skin's first skill is shown, so the skin needs at least one skill id.
                skillDisplay.SetSkill((SkillId)firstSkin.SkillIds[0], player);
            }
        }
        
        if (smallOption != null)
        {
            smallOption.SetOption(offer.SmallOption);
        }
        if (largeOption != null)
        {
            largeOption.SetOption(offer.LargeOption);
        }

        StartCoroutine(ManageFreeOption());

        return response;
    }

    /// <summary>
    /// FreeAvailable picks the state. A negative value hides the free option and ends. A positive
    /// value is turned into a timeout; while that timeout is above zero, the wait group and
    /// countdown show until the timer coroutine finishes. The method then always ends with the
    /// ready group shown.
    /// </summary>
    IEnumerator ManageFreeOption()
    {
        freeOption.parent.SetActive(offer.FreeAvailable >= 0);
        if (offer.FreeAvailable < 0)
            yield break;

        // As with the paid labels, the translated countdown template replaces the text only if the
        // label has no format specifier yet.
        if (!freeOption.countdown.text.HasFormatSpecifier())
        {
            freeOption.countdown.text = PerSceneSingleton<TranslateScene>.Instance.Get("store_option_countdown_label");
        }

        float timeout = 0f;
        if (offer.FreeAvailable > 0)
        {
            timeout = TimeUtility.SecondsToTimeout(offer.FreeAvailable);
        }

        if (timeout > 0f)
        {
            freeOption.readyParent.SetActive(false);
            freeOption.waitParent.SetActive(true);

            // Yields until the countdown timer coroutine completes, so the ready group is switched
            // on only after the timer has run out.
            yield return StartCoroutine(TimeFormatUtils.CountdownTimer(timeout, freeOption.countdown, TimeFormatUtils.Style.Largest));
        }

        freeOption.readyParent.SetActive(true);
        freeOption.waitParent.SetActive(false);
    }

    void OnFreeOption()
    {
        // The profile is saved before each option is handled, in this handler and in both paid
        // handlers.
        Singleton<SessionManager>.Instance.SaveProfile();

	    // The timeout is worked out again at click time. If time still remains, only the not-ready
	    // notice is shown and nothing is bought.
	    var timeout = TimeUtility.SecondsToTimeout(offer.FreeAvailable);
	    if (timeout > 0)
        {
		    if (freeNotReady != null)
		    {
			    freeNotReady.SetActive(true);
		    }
	    }
	    else
        {
            PurchaseTracker purchaseResponse = new PurchaseTracker(PurchaseEvent.UserChoseFreeBasicGachaOffer, parentTracker);
            purchaseResponse.specificId = offer.Basics.GachaId;

            if (TestFakeSpin())
            {
                response.Succeed(purchaseResponse);
                return;
            }

            // Input stays blocked until the validation callback runs; for the free option only a
            // success callback is passed.
            UICamera.StartBlockingInput();

            purchaseResponse.ValidatePurchase(
                delegate()
                {
                    UICamera.StopBlockingInput();
                    Singleton<AnalyticsReporting>.Instance.SetGacha(BasicGachaType.Free, offer.Basics.GachaId);
                    // The spin request is sent without waiting, and the promise is resolved
                    // straight after it is sent, not when the server replies.
                    Singleton<SessionManager>.Instance.LobbyServerConnection.SendServerMessageAsync (new SpinGacha (){GachaType = BasicGachaType.Free, GachaId = offer.Basics.GachaId});

                    response.Succeed(purchaseResponse);

                    Singleton<NotificationManager>.Instance.RegisterGachaNotifications();
                });
        }
    }

    void OnSmallOption()
    {
        Singleton<SessionManager>.Instance.SaveProfile();

        // Unlike the free tracker, a paid tracker carries the option's currency and cost, which
        // validation checks against the player's balance.
        PurchaseTracker     purchaseResponse = new PurchaseTracker(PurchaseEvent.UserChoseSmallBasicGachaOffer, (TaltaDor.Profile.CurrencyId)offer.SmallOption.CurrencyId, offer.SmallOption.Cost, parentTracker);
        purchaseResponse.specificId = offer.Basics.GachaId;

        if (TestFakeSpin())
        {
            response.Succeed(purchaseResponse);
            return;
        }

        UICamera.StartBlockingInput();

        // OnNotEnough is passed as the second callback; it unblocks input and offers a way to buy
        // more currency.
        purchaseResponse.ValidatePurchase(
            delegate()
            {
                UICamera.StopBlockingInput();
                Singleton<AnalyticsReporting>.Instance.SetGacha(BasicGachaType.smallPaid, offer.Basics.GachaId);
                Singleton<SessionManager>.Instance.LobbyServerConnection.SendServerMessageAsync (new SpinGacha (){GachaType = BasicGachaType.smallPaid, GachaId = offer.Basics.GachaId});
                response.Succeed(purchaseResponse);    
            }, OnNotEnough);
    }

    void OnLargeOption()
    {
        Singleton<SessionManager>.Instance.SaveProfile();

        PurchaseTracker     purchaseResponse = new PurchaseTracker(PurchaseEvent.UserChoseLargeBasicGachaOffer, (TaltaDor.Profile.CurrencyId)offer.LargeOption.CurrencyId, offer.LargeOption.Cost, parentTracker);
        purchaseResponse.specificId = offer.Basics.GachaId;

        if (TestFakeSpin())
        {
            response.Succeed(purchaseResponse);
            return;
        }

        UICamera.StartBlockingInput();

        // Same flow as the small option, using the large option's currency, cost and gacha type;
        // afterwards gacha notifications are registered as well.
        purchaseResponse.ValidatePurchase(
            delegate()
            {
                UICamera.StopBlockingInput();
                Singleton<AnalyticsReporting>.Instance.SetGacha(BasicGachaType.largePaid, offer.Basics.GachaId);
                Singleton<SessionManager>.Instance.LobbyServerConnection.SendServerMessageAsync (new SpinGacha (){GachaType = BasicGachaType.largePaid, GachaId = offer.Basics.GachaId});
                response.Succeed(purchaseResponse);

                Singleton<NotificationManager>.Instance.RegisterGachaNotifications();
            }, OnNotEnough);
    }

    /// <summary>
    /// All popup keys are built from the currency id. For an id X, the keys are
    /// "gacha_not_enough_X_message", "_title" and "_add_label". The message takes the lower-cased
    /// currency name, and the formatted title is upper-cased. The add button calls OnAddAsc.
    /// </summary>
    void OnNotEnough(PurchaseEvent myEvent, TaltaDor.DataModel.Currency currencyInfo)
    {       
        UICamera.StopBlockingInput ();
        TranslateScene translator = PerSceneSingleton<TranslateScene>.Instance;		
        string not_enough_head = string.Format("gacha_not_enough_{0}", currencyInfo.CurrencyId);
        string message = string.Format(translator.Get(not_enough_head + "_message"), currencyInfo.name.ToLower());
        string title = string.Format(translator.Get(not_enough_head + "_title"), currencyInfo.name);
        string close = translator.Get("default_cancel_label");
        string add = translator.Get(not_enough_head + "_add_label");
        ImagePopupController.Model popup = ImagePopupController.Full(title.ToUpper(), message, close, null, add, OnAddAsc, currencyInfo.BigIcon);
        popup.scene = SceneRegistry.Scene.IconPopupScene;
        PopupManager.Show(popup);
    }

    /// <summary>
    /// Switches the store subscreen to its currency tab so the player can buy more.
    /// </summary>
    void OnAddAsc()
    {
        Subscreen<StoreController>.Instance.OnCurrencyTab();
    }
    
    private bool TestFakeSpin()
    {
        return false;
    }

    private static IEnumerator DelayResponse(MonoBehaviour target, string method, object param, float delay = 0.1f)
    {
        yield return new WaitForSeconds(delay);
        target.SendMessage(method, param);
    }
}
