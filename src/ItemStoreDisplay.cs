/*
 * Shows one store item offer (reward name, amount, sprite and cost) and returns a future that
 * succeeds once the player confirms buying it. SetOffer stores the offer, player and parent
 * tracker, creates a new promise and fills the labels. OnPurchase reads that stored state, so
 * SetOffer must run before it. OnPurchase builds a PurchaseTracker and validates the purchase. If
 * validation passes, a confirm popup appears whose OK sends the purchase request and succeeds the
 * promise; if not, an image popup offers a path to the store's currency tab through OnAddASC.
 */
using UnityEngine;

public class ItemStoreDisplay : MonoBehaviour {
	public CurrencyCostDisplay costDisplay;
	public UILabel yieldAmountLabel;
	public UILabel yieldNameLabel;
	public UISpriteProxy yieldSprite;

    private TaltaDor.DataModel.StoreItem offer;
    private TaltaDor.Profile.Profile player;
    private Promise<PurchaseTracker> response;
    private PurchaseTracker parentTracker;

    /// <summary>
    /// Each call replaces the promise, so a future returned by an earlier call is not completed by
    /// later purchases. The offer fields are stored before the translator and data model checks,
    /// and either missing dependency returns a failed future.
    /// </summary>
    public Future<PurchaseTracker> SetOffer(TaltaDor.DataModel.StoreItem inOffer, TaltaDor.Profile.Profile player, PurchaseTracker parentTracker) {
        response = new Promise<PurchaseTracker>();
        offer = inOffer;
        this.player = player;
        this.parentTracker = parentTracker;

        // The empty cost id is overwritten on the offer object itself, so the cost display and the
        // casts in OnPurchase both see Asc.
        if(string.IsNullOrEmpty(offer.CostId)) {
            Log.Warning("Cost currency is empty! Assuming ASC.");
            offer.CostId = TaltaDor.DataModel.DataModelConstants.Asc;
        }

        Log.Info("Displaying offer {0}", offer);

        var translateScene = PerSceneSingleton<TranslateScene>.Instance;
        if(translateScene == null) {
            return response.Fail("Need scene translator to work");
        }

        var dm = TaltaDor.DataModel.Model.Instance;
        if(dm == null) {
            return response.Fail("Need database to work");
        }

        var yieldName = "A Refill";
        UISpriteProxy.SpriteId yieldCardAsset;
        yieldCardAsset = new UISpriteProxy.SpriteId();
        switch (offer.RewardType) {
            case TaltaDor.DataModel.RewardType.CurrencyItem: {
                // The translated key "store_item_<RewardId>_name" is tried first; only when it is
                // missing is the name taken from the currency reached through CurrencyItems and
                // then Currencies.
                if(!translateScene.TryGet(string.Format("store_item_{0}_name", offer.RewardId), out yieldName)) {
                    TaltaDor.DataModel.CurrencyItem item;
                    TaltaDor.DataModel.Currency currency;
                    if(dm.CurrencyItems.TryGetValue(offer.RewardId, out item) && dm.Currencies.TryGetValue(item.CurrencyId, out currency)) {
                        yieldName = currency.name;
                    }
                }
                if(yieldSprite != null) {
                    var sprite = yieldSprite.GetComponent<UISprite>();
                    // The sprite name comes from ItemId, not from RewardId.
                    sprite.spriteName = offer.ItemId;
                }
                break;
            }
            default:
                Log.Warning("Unknown reward type {0} in {1}", offer.RewardType, offer.ItemId);
                break;
        }

        if(yieldAmountLabel != null) {
            // A label whose authored text already holds a "{0" placeholder is kept as is;
            // otherwise it gets the translated yield template or a bare "{0}". With "{0}" and a
            // RewardValue of 100 the label shows "100"; yieldName is passed as the second
            // parameter.
            if (!yieldAmountLabel.text.Contains("{0")) {
                string yieldAmountText;
                if(!translateScene.TryGet(string.Format("store_item_{0}_yield", offer.RewardId), out yieldAmountText)) {
                    yieldAmountText = "{0}";
                }
                yieldAmountLabel.text = yieldAmountText;
            }
            yieldAmountLabel.SetLocalizationParameters(offer.RewardValue, yieldName);
        }
        if(yieldNameLabel != null) {
            yieldNameLabel.text = yieldName;
        }
        if(yieldSprite != null && yieldCardAsset.assetName.isValid) {
            yieldSprite.ChangeAsset(yieldCardAsset);
        }

        if(costDisplay != null) {
            costDisplay.SetCost((TaltaDor.Profile.CurrencyId)offer.CostId, offer.Value);
        }

        return response;
	}

	void OnPurchase() {
		Log.Debug("OnPurchase");

        // Uses the offer, parent tracker and promise stored by SetOffer.
        var myTracker = new PurchaseTracker(
            PurchaseEvent.UserChoseCurrencyItemOffer,
            (TaltaDor.Profile.CurrencyId)offer.CostId,
            offer.Value,
            parentTracker);
        myTracker.specificId = offer.ItemId;

        // Input stays blocked while validation runs, and each of the two callbacks unblocks it
        // first, so neither path can leave the UI locked.
        UICamera.StartBlockingInput();
        myTracker.ValidatePurchase(delegate() {
            UICamera.StopBlockingInput();
            
            var confirmPopup = Modals.CancelOk(
                "store_confirm_buy_item",
                delegate() {    // Confirmed!
                    // One unit is requested, and the promise succeeds right after the asynchronous
                    // send rather than on a server reply. Cancel has no callback, so cancelling
                    // leaves the promise pending.
                    Singleton<SessionManager>.Instance.LobbyServerConnection.SendServerMessageAsync( 
                        new TaltaDor.Profile.PurchaseStoreItemRequest() { StoreItemId = offer.ItemId, Amount = 1 });
                    response.Succeed(myTracker);
                },
                null,
                string.Format(
                    PerSceneSingleton<TranslateScene>.Instance.Get("store_confirm_buy_item_message"),
                    offer.RewardValue,
                    yieldNameLabel.text));
            // Inject ourselves inside the info message so we get respawned when we need to
            confirmPopup.scene = SceneRegistry.Scene.ConfirmItemPurchase;
            // The popup's own cost display is filled with the same currency and value when it is
            // set up.
            confirmPopup.extraSetup += (parent, theModel) => {
                var display = parent.FindComponent<CurrencyCostDisplay>();
                if(display != null) {
                    display.SetCost((TaltaDor.Profile.CurrencyId)offer.CostId, offer.Value);
                }
            };
            PopupManager.Show(confirmPopup);
        }, delegate(PurchaseEvent myEvent, TaltaDor.DataModel.Currency currencyInfo) {
            UICamera.StopBlockingInput();
            var translate = PerSceneSingleton<TranslateScene>.Instance;
            // Keys are built from the currency id, e.g. currency id X gives "not_enough_X_title"
            // and "not_enough_X_add_label". The message key is "cannot_" plus the event name
            // converted from camel case to underscores.
            var noCurrencyKey = string.Format("not_enough_{0}", currencyInfo.CurrencyId);
            var msg = translate.Get("cannot_" + myEvent.ToString().CamelCaseToUnderscore());
            var headingMsg = string.Format(translate.Get(noCurrencyKey + "_title"), currencyInfo.name);
            var cancelText = translate.Get("default_cancel_label");
            var addText = translate.Get(noCurrencyKey + "_add_label");
            var pop = ImagePopupController.Full(headingMsg.ToUpper(), msg, cancelText, null, addText, delegate() {
                OnAddASC();
            }, currencyInfo.BigIcon);
            // Inject ourselves inside the info message so we get respawned when we need to
            pop.scene = SceneRegistry.Scene.IconPopupScene;
            PopupManager.Show(pop);
        });
    }

    public void OnAddASC() {
        Subscreen<StoreController>.Instance.OnCurrencyTab();
    }
}
