/*
 * Shows one LCD VCBundle as a store offer that grants the currency named by
 * DataModelConstants.Asc, and carries out its purchase. SetOffer copies the bundle into an Offer,
 * fills the price, yield and icon widgets, and returns a promise. OnPurchase starts MakePurchase,
 * which blocks the screen, enters the LCD critical section and calls the bundle's Purchase. In the
 * callback it reports analytics, resolves the promise only on success and leaves the critical
 * section. A cancelled or failed purchase never resolves the promise.
 */
using System.Collections;
using LCD.Bank;
using TaltaDor.DataModel;
using TaltaDor.Profile;
using UnityEngine;
using System.Linq;

public class CurrencyStoreDisplay : MonoBehaviour
{
    /// <summary>
    /// A flattened copy of the bundle's price and yield; the given currency is always the Asc id.
    /// </summary>
    public class Offer
    {
        public string CostCurrencyId;
        public string DisplayPrice;
        public double Cost;
        public string GivenCurrencyId;
        public int NumGiven;
    }

    public UISpriteProxy    givenCurrency;
    public UISpriteProxy    givenCurrencyShadow;
    public UISpriteProxy    costCurrency;
    public UISpriteProxy    costCurrencyShadow;
    public UILabel          costLabel;
    public UILabel          yieldAmountLabel;
    public UILabel          yieldNameLabel;
    
    VCBundle                originalOffer;
    Offer                   offer;
    TaltaDor.Profile.Profile       player;
    Promise<PurchaseTracker> response;
    PurchaseTracker         parentTracker;

    public Future<PurchaseTracker> SetOffer(VCBundle inOffer, TaltaDor.Profile.Profile player, PurchaseTracker parentTracker)
    {
        response = new Promise<PurchaseTracker>();
        originalOffer = inOffer;
        this.player = player;
        this.parentTracker = parentTracker;
        // The price code is upper-cased for the currency lookups below, and the bundle's value
        // becomes the number given.
        offer = new Offer
        {
            CostCurrencyId = inOffer.priceCode.ToUpper(),
            DisplayPrice = inOffer.displayPrice,
            Cost = inOffer.price,
            GivenCurrencyId = DataModelConstants.Asc,
            NumGiven = inOffer.value
        };

        // An empty price code falls back to "USD", with a warning in the log.
        if (string.IsNullOrEmpty(offer.CostCurrencyId))
        {
            Log.Warning("Cost currency is empty! Assuming USD.");
            offer.CostCurrencyId = "USD";
        }
        TranslateScene  translator = PerSceneSingleton<TranslateScene>.Instance;
        if (translator == null)
            return response.Fail ("Need scene translator to work");

        TaltaDor.DataModel.Model        model = TaltaDor.DataModel.Model.Instance;
        if (model == null)
            return response.Fail ("Need database to work");

        TaltaDor.DataModel.Currency      c;
        // c may be left unset when the given currency is not in the model; the labels below then
        // show an empty name.
        model.Currencies.TryGetValue(offer.GivenCurrencyId, out c);
        
        if (costLabel != null)
        {
            costLabel.text = offer.DisplayPrice;
        }
        
        if (yieldAmountLabel != null)
        {
            // The translated template is loaded only if the label has no "{0" placeholder yet. Its
            // key is built from the given currency id, "store_yield_<id>_amount". It then gets two
            // parameters: the amount and the currency name.
            if (!yieldAmountLabel.text.Contains("{0"))
            {
                yieldAmountLabel.text = translator.Get(string.Format("store_yield_{0}_amount", offer.GivenCurrencyId));
            }
            yieldAmountLabel.SetLocalizationParameters(new object[] { offer.NumGiven, c != null ? c.name : string.Empty });
        }

        if (yieldNameLabel != null)
        {
            yieldNameLabel.text = c != null ? c.name : string.Empty;
        }
        
        TaltaDor.DataModel.Currency      costCurrency;
        // The cost icons change only when the upper-cased price code names a currency in the
        // model; otherwise they keep their current sprite.
        if (model.Currencies.TryGetValue(offer.CostCurrencyId, out costCurrency))
        {
            if (this.costCurrency != null)
            {
                this.costCurrency.ChangeAsset(costCurrency.Icon);
            }
            if (this.costCurrencyShadow != null)
            {
                this.costCurrencyShadow.ChangeAsset(costCurrency.Icon);
            }
        }
        
        // The given-currency sprite is picked per bundle from the SKU in the fixed currency atlas,
        // e.g. SKU "pack1" gives sprite "currency_pack1".
        UISpriteProxy.SpriteId  giveCurrencyIcon = new UISpriteProxy.SpriteId
        {
            assetName = (AssetId)"Assets/Asset Bundles/Store/Currency/Currency Atlas.prefab",
            spriteName = string.Format("currency_{0}", inOffer.sku)
        };

        // This lookup only decides whether the given icons are set; the currency it finds is not
        // used, since the sprite comes from the SKU.
        if (model.Currencies.TryGetValue(offer.GivenCurrencyId, out costCurrency))
        {
            if (this.givenCurrency != null)
            {
                this.givenCurrency.ChangeAsset(giveCurrencyIcon);
            }
            if (this.givenCurrencyShadow != null)
            {
                this.givenCurrencyShadow.ChangeAsset(giveCurrencyIcon);
            }
        }
        return response;
    }

    void OnPurchase()
    {
        StartCoroutine(MakePurchase());
    }

    public IEnumerator MakePurchase()
    {
        PurchaseTracker     purchaseTracker = new PurchaseTracker(PurchaseEvent.UserChoseCurrencyOffer, (TaltaDor.Profile.CurrencyId)offer.CostCurrencyId, offer.Cost, parentTracker);
        purchaseTracker.specificId = originalOffer.sku;

        // The block id is kept so the callback can remove this same loading block.
        int blockId = LoadingPopupManager.Block();
        // Waits to enter the LCD critical section before the purchase; the callback leaves it on
        // every path.
        yield return StartCoroutine(LCDManager.Instance.EnterLCDCriticalSection());

        originalOffer.Purchase (delegate(Wallet wallet, LCD.LCDError error) {
			Log.Debug ("OK, now what?");
			LoadingPopupManager.Unblock(blockId);
            // Analytics by outcome: success sends "confirm", a confirm event and an empty result;
            // a cancel sends only "cancel"; any other error sends "failure" and a result carrying
            // the error message.
            if (error == null)
			{
                Singleton<AnalyticsReporting>.Instance.ASCPurchaseOppActEvent(purchaseTracker.specificId, "confirm");
				Singleton<AnalyticsReporting>.Instance.ASCPurchaseConfirmEvent(purchaseTracker.specificId);
			}
			else if (error.errorType == LCD.LCDError.ErrorType.CANCEL)
			{
				Singleton<AnalyticsReporting>.Instance.ASCPurchaseOppActEvent(purchaseTracker.specificId, "cancel");
			}
			else
			{
                Singleton<AnalyticsReporting>.Instance.ASCPurchaseOppActEvent(purchaseTracker.specificId, "failure");
				Singleton<AnalyticsReporting>.Instance.ASCPurchaseResultEvent(purchaseTracker.specificId, error.errorMessage);
			}
            if (error != null)
            {
                Log.Warning("[LCD] vcBundle.Purchase CB ERROR: " + error.errorMessage + ", (" + error.errorCode + ")");
            }
            else
            {
                Log.Debug("[LCD] Wallet.Purchase CB SUCCESS: balance = " + wallet.balance + ", currency = " + wallet.currency);
                Singleton<AnalyticsReporting>.Instance.ASCPurchaseResultEvent(purchaseTracker.specificId, string.Empty);
                // The returned wallet goes to the stats manager, and only then is the promise
                // resolved.
                Singleton<PolledStatsManager>.Instance.OnPurchaseASC(wallet);
                response.Succeed(purchaseTracker);
            }
            LCDManager.Instance.ExitLCDCriticalSection();
		});
	}
}
