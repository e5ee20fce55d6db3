/*
 * Fills a step-up gacha panel for one premium offer and returns a future that succeeds when the
 * player spins. SetOffer passes the offer's basics to the general display, shows the first skin's
 * suit and skill, a countdown, the number of steps left, a sale banner, one guaranteed bonus item
 * and the purchase option. Steps left are counted by walking the NextOfferId chain of the data
 * model's gacha offers back to the point where the chain loops. OnStepUp saves the profile,
 * validates currency with a PurchaseTracker, then sends the spin request and succeeds the promise.
 * A currency shortage shows a popup that links to the store's currency tab.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TaltaDor.Gacha;
using TaltaDor.DataModel;
using Random = UnityEngine.Random;
using TaltaDor.Profile;

public class StepUpGachaDisplay : MonoBehaviour {
	public GeneralGachaDisplay generalDisplay;
	public CharacterInfoDisplay suitDisplay;
	public SkillInfoDisplay skillDisplay;
	public TimeCountdownDisplay timeCountdownDisplay;
    public GameObject modelDisplay;
    public GameObject bonusItemDisplay;
    public GameObject bonusItemTemplate;
    public UILabel saleLabel;
    public UILabel stepLabel;
    public BasicGachaDisplay.PurchaseOption stepUpOption;

    private PremiumGachaOffer offer;
    private Promise<PurchaseTracker> response;
    private PurchaseTracker parentTracker;

    /// <summary>
    /// Debug dump of the offer; Basics, SkinsAndSkills and Skins are read without null checks,
    /// while OtherText may be null.
    /// </summary>
    private void PrintOffer(PremiumGachaOffer offer)
    {
        Log.Debug("KLM: PremiumGachaOffer = ");
        Log.Debug("KLM:     offerId = {0}", offer.OfferId);
        Log.Debug("KLM:     basics = {0}", offer.Basics);
        Log.Debug("KLM:         gachaId = {0}", offer.Basics.GachaId);
        Log.Debug("KLM:         prefabAsset = {0}", offer.Basics.PrefabAsset);
        Log.Debug("KLM:         title = {0}", offer.Basics.Title);
        Log.Debug("KLM:         description = {0}", offer.Basics.Description);
        Log.Debug("KLM:         skinsAndSkills = ");
        foreach (var pair in offer.Basics.SkinsAndSkills)
            Log.Debug("KLM:             {0} = [{1}]", pair.Key, string.Join(", ", pair.Value.ToArray()));
        Log.Debug("KLM:         skins = [{0}]", string.Join(", ", offer.Basics.Skins.ToArray()));
        if (offer.Basics.OtherText != null)
        {
            Log.Debug("KLM:         otherText =");
            foreach (var pair in offer.Basics.OtherText)
                Log.Debug("KLM:             {0} = {1}", pair.Key, pair.Value);
        }

        Log.Debug("KLM:         ccyOption = {0}", offer.CcyOption);
        Log.Debug("KLM:         nextOfferId = {0}", offer.NextOfferId);
        Log.Debug("KLM:         isActive = {0}", offer.IsActive);
    }

	/// <summary>
	/// Each call replaces the promise and stops this component's coroutines before redrawing. The
	/// countdown is shown only when timeLeft is positive and the gacha is found.
	/// </summary>
	public Future<PurchaseTracker> SetOffer(PremiumGachaOffer offer, long timeLeft, TaltaDor.Profile.Profile player, PurchaseTracker parentTracker) {
        PrintOffer(offer);
		response = new Promise<PurchaseTracker>();
		this.offer = offer;
        this.parentTracker = parentTracker;

		StopAllCoroutines();
		
		generalDisplay.SetOffer(offer.Basics);

		// firstSkin is read after generalDisplay.SetOffer, which runs first.
		if (generalDisplay.firstSkin != null) {
			if (suitDisplay != null) {
				suitDisplay.SetAdvertisingSuit((CharacterSuitId)generalDisplay.firstSkin.SkinId);
			}

			CharacterSkin skin;
            if (skillDisplay != null && TaltaDor.DataModel.Model.Instance != null &&
                TaltaDor.DataModel.Model.Instance.Skins.TryGetValue(generalDisplay.firstSkin.SkinId, out skin)) {
				// Only the skin's first skill id is shown, so a skin found here needs at least one
				// skill id.
				skillDisplay.SetSkill((SkillId)skin.SkillIds[0], player);
			}
		}

		Gacha gacha;
		if (timeCountdownDisplay != null && timeLeft > 0 && TaltaDor.DataModel.Model.Instance.Gacha.TryGetValue(offer.Basics.GachaId, out gacha)) {
            timeCountdownDisplay.gameObject.SetActive(true);
			timeCountdownDisplay.SetCountdown(timeLeft, gacha.EndAt);
		}

        if (stepLabel != null) {
            int stepLeft = 0;
            // stepLeft is at least 1 when this returns true. A value above 1 shows the count; a
            // value of 1 shows the last-step label.
            if (GetStepLeft(offer.OfferId, ref stepLeft)) {
                if (stepLeft > 1) {
                    stepLabel.text = string.Format(PerSceneSingleton<TranslateScene>.Instance.Get("gacha_stepup_step_left_label"), stepLeft);
                } else {
                    stepLabel.text = PerSceneSingleton<TranslateScene>.Instance.Get("gacha_stepup_last_step_label");
                }
            } else {
                stepLabel.gameObject.SetActive(false);
            }
        }

        if (saleLabel != null) {
            if (offer.CcyOption.Sale != null) {
                saleLabel.transform.parent.gameObject.SetActive(true);
                saleLabel.text = offer.CcyOption.Sale;
				} else {
                saleLabel.transform.parent.gameObject.SetActive(false);
            }
        }

        if (bonusItemDisplay != null && bonusItemTemplate != null) {
            GachaGuarantee guarantee;
            if (TaltaDor.DataModel.Model.Instance.GachaGuarantee.TryGetValue(offer.OfferId, out guarantee)) {
                bonusItemDisplay.SetActive(true);

                var container = bonusItemTemplate.transform.parent;
                var grid = container.GetComponent<InstantGrid>();
                grid.cellWidth = bonusItemTemplate.GetComponent<UIWidget>().width;
                grid.cellHeight = bonusItemTemplate.GetComponent<UIWidget>().height;

                // Bonus items left from an earlier call are removed before the new one is added.
                foreach (Transform child in container) {
                    if (child.gameObject != bonusItemTemplate) {
                        child.gameObject.SetActive(false);
                        Destroy(child.gameObject);
                    }
                }
                var bucketItem = container.InstantiateAsChild(bonusItemTemplate);
                bucketItem.GetComponent<BonusItemDisplay>().SetItem(guarantee.GachaBucketId);
                // The single bonus item is named "item00".
                bucketItem.name = string.Format("item{0:00}", 0);
                bucketItem.SetActive(true);

                grid.Reposition();
            } else {
                bonusItemDisplay.SetActive(false);
            }
        }

        if (stepUpOption != null) {
            stepUpOption.SetOption(offer.CcyOption);
        }
		return response;
	}

    /// <summary>
    /// Finds where the offer chain loops, then counts the steps from offerId to that point.
    /// </summary>
    bool GetStepLeft(string offerId, ref int count) {
        string loopId = offerId;
        if (GetLoopStepId(offerId, ref loopId)) {
            return RealGetStepLeft(offerId, loopId, ref count);
        }
        return false;
    }
    bool RealGetStepLeft(string offerId, string loopOfferId, ref int count) {
        GachaOffer tempOffer;
        if (!TaltaDor.DataModel.Model.Instance.GachaOffers.TryGetValue(offerId, out tempOffer)) {
            Log.Warning("Can't find gacha offer Id: {0}", offerId);
            return false;
        }

        //Do gacha until offer is start again.
        if (tempOffer.NextOfferId == null)
            return false;

        // The count > 0 check keeps the first call from stopping at once when offerId is itself
        // the loop start. For the chain A→B→C→A with loop start A, starting at B gives 2, starting
        // at C gives 1 and starting at A gives 3.
        if (offerId == loopOfferId && count > 0)
            return true;

        // Every offer passed before reaching the loop start adds one, including the current one.
        ++count;
        return RealGetStepLeft(tempOffer.NextOfferId, loopOfferId, ref count);
    }
    bool GetLoopStepId(string offerId, ref string loopId) {
        // loopId is reset first, so a failed lookup leaves it equal to offerId.
        loopId = offerId;

        GachaOffer tempOffer;
        if (!TaltaDor.DataModel.Model.Instance.GachaOffers.TryGetValue(offerId, out tempOffer)) {
            Log.Warning("Can't find gacha offer Id: {0}", offerId);
            return false;
        }

        //Do gacha until offer is start again.
        if (tempOffer.NextOfferId == null)
            return false;

        // Only offers of the same gacha are scanned. An offer marked as the start item becomes the
        // loop id. If two offers name the same next offer, that next offer is where the chain
        // rejoins and is returned at once. For A→B, B→C, C→B, the second offer pointing at B makes
        // B the loop id.
        var list = new List<string>();
        foreach (var offer in TaltaDor.DataModel.Model.Instance.GachaOffers.Values) {
            if (offer.GachaId == tempOffer.GachaId) {

                if (offer.StartItem == FirstGachaOffer.TRUE) {
                    loopId = offer.GachaOfferId;
                }
                if (list.Contains(offer.NextOfferId)) {
                    loopId = offer.NextOfferId;
                    return true;
                }
                list.Add(offer.NextOfferId);
            }
        }
        // True is returned even when no repeated next offer was found; loopId then holds the start
        // item or offerId.
        return true;
    }

    void OnStepUp() {
        // Save new gacha status
        Singleton<SessionManager>.Instance.SaveProfile();

        // The saved profile is written before the tracker is created and validated.
        var myTracker = new PurchaseTracker(
            PurchaseEvent.UserChoseStepUpGachaOffer,
            (CurrencyId)offer.CcyOption.CurrencyId,
            offer.CcyOption.Cost,
            parentTracker);
        myTracker.specificId = offer.Basics.GachaId;

        if (TestFakeSpin()) {
            response.Succeed(myTracker);
            return;
        }
        myTracker.ValidatePurchase(delegate {
            Singleton<AnalyticsReporting>.Instance.SetPremiumGacha(PremiumGachaType.stepup, offer.Basics.GachaId);
            // The spin request is sent, and the promise succeeds without waiting for a server
            // reply.
            Singleton<SessionManager>.Instance.LobbyServerConnection.SendServerMessageAsync(new SpinPremiumGacha { GachaType = PremiumGachaType.stepup, OfferId = offer.OfferId });
            response.Succeed(myTracker);
        },
        OnNotEnough
        );
    }

    void OnNotEnough(PurchaseEvent myEvent, TaltaDor.DataModel.Currency currencyInfo) {
        var translate = PerSceneSingleton<TranslateScene>.Instance;
        // Keys are built from the currency id, e.g. currency id X gives
        // "gacha_not_enough_X_message", "_title" and "_add_label". The message is formatted with
        // the currency name in lower case, and the heading with the name as given before it is
        // upper-cased.
        var noCurrencyKey = string.Format("gacha_not_enough_{0}", currencyInfo.CurrencyId);
        var msg = string.Format(translate.Get(noCurrencyKey + "_message"), currencyInfo.name.ToLower());
        var headingMsg = string.Format(translate.Get(noCurrencyKey + "_title"), currencyInfo.name);
        var cancelText = translate.Get("default_cancel_label");
        var addText = translate.Get(noCurrencyKey + "_add_label");

        var pop = ImagePopupController.Full(headingMsg.ToUpper(), msg, cancelText, null, addText, delegate () {
            OnAddAsc();
        }, currencyInfo.BigIcon);
        // Inject ourselves inside the info message so we get respawned when we need to
        pop.scene = SceneRegistry.Scene.IconPopupScene;
        PopupManager.Show(pop);
    }

    void OnAddAsc() {
        Subscreen<StoreController>.Instance.OnCurrencyTab();
    }

    bool TestFakeSpin() {
        return false;
    }

	static IEnumerator DelayResponse(MonoBehaviour target, string method, object param, float delay = 0.1f) {
		yield return new WaitForSeconds(delay);
		target.SendMessage(method, param);
	}
}
