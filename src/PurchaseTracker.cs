using System;
using System.Collections.Generic;
using TaltaDor.Profile;
using BridaFen;

// The brains beind an idea I had about keeping to a standard (and eloquent) way
// to determine if a purchase could be made for purchasable items that validate
// via UserProfile and Database:GetCurrency. At every site that does this, we now
// derive from this and call ValidatePurchase, and pushing the action that needs
// performed post purchase to completeAction. 
public class PurchaseTracker {
  public delegate void RefillProc(PurchaseTracker purchaseTracker);
  public static Dictionary<CurrencyId, RefillProc> PurchaseProcs = new Dictionary<CurrencyId, RefillProc>();
  public string specificId;

  public PurchaseTracker(PurchaseEvent myEvent, PurchaseTracker parentEvent = null) {
    this.myEvent = myEvent;
    this.parentEvent = parentEvent;
  }

  public PurchaseTracker(PurchaseEvent myEvent, CurrencyId currency, double cost, PurchaseTracker parentEvent = null) {
    this.myEvent = myEvent;
    this.parentEvent = parentEvent;
    this.currency = currency;
    // Costs are stored negated, so a negative amount means a spend and zero or above needs no
    // check.
    this.amount = -cost;
  }

  protected PurchaseEvent myEvent;
  protected PurchaseTracker parentEvent;
  protected CurrencyId currency;
  protected double amount;
  protected Action completePurchaseAction;

  public void ValidatePurchase(Action completeAction, Action<PurchaseEvent, TaltaDor.DataModel.Currency> notCompleteAction = null) {
    // Non-negative amounts, including zero cost, complete at once without touching currency or
    // profile.
    if (amount >= 0) {
      Log.Debug("ValidatePurchase amount positive {0}", amount);
      completeAction();
      return;
    }

    Assert.True(currency.isValid, "Caller tried to purchase " + myEvent + " without defining the currency to use.");
    if (!currency.isValid)
      return;

    Profile profile = Singleton<SessionManager>.Instance.UserProfile;
    Assert.NotNull(profile, "Caller tried to purchase " + myEvent + " without a UserProfile set");
    if (profile == null)
      return;

    TaltaDor.DataModel.Model database = TaltaDor.DataModel.Model.Instance;
    Assert.NotNull(profile, "Caller tried to purchase " + myEvent + " without a database set");
    if (database == null)
      return;

    TaltaDor.DataModel.Currency c;
    if (!database.Currencies.TryGetValue(currency.Value, out c)) {
      Assert.True(false, "Caller tried to purchase " + myEvent + " without a known currency " + currency);
      return;
    }

    int currentValue = profile.GetCurrency(currency);
    // Amount is negative, so the sum is the balance left after paying; for example 120 held and
    // cost 100 gives 20, which passes.
    if (currentValue + amount >= 0) {
      Log.Debug("ValidatePurchase good, have {0} plus {1}", currentValue, amount);

      completeAction();
      return;
    }

    RefillProc proc;
    // Without a registered refill proc, either the caller's handler runs or a localized not-enough
    // popup is shown.
    if (!PurchaseProcs.TryGetValue(currency, out proc)) {
      // Fallback when the proc is not defined
      if (notCompleteAction == null) {
        TranslateScene t = PerSceneSingleton<TranslateScene>.Instance;
        string notEnoughKey = string.Format("not_enough_{0}", currency.Value);
        string errorKey = t.Get(string.Format("cannot_{0}", myEvent.ToString().CamelCaseToUnderscore()));
        PopupManager.Show(Modals.One(
          string.Format(t.Get(notEnoughKey + "_title"), c.name),
          // {0} How much is required
          // {1} Have now
          // {2} Have after
          // {3} What is being checked
          string.Format(errorKey, -amount, currentValue, -(currentValue + amount), c.name,
            string.Format(t.Get(notEnoughKey + "_message"), -amount, currentValue, -(currentValue + amount), c.name)),
              t.Get(notEnoughKey + "_label")));
      } else {
        notCompleteAction(myEvent, c);
      }
      return;
    }

    // A refill proc can finish later, so the complete action is stored for ReValidatePurchase.
    proc(this);
    completePurchaseAction = completeAction;
  }

  /// <summary>
  /// This might be called several times if resources are not instantly available
  /// </summary>
  public void ReValidatePurchase() {
    // Runs the stored action without checking the balance again.
    if (completePurchaseAction != null) completePurchaseAction();
  }
}
