/*
 * Fills a currency reward page: a translated format keyed by the reward id gets the reward value,
 * and the icon comes from the currency table, falling back to the default icon for unknown ids.
 */
using UnityEngine;
using TaltaDor.DataModel;
using TaltaDor.Gacha;
using TaltaDor.Profile;

public class RevealCurrency : RevealSubcontroller {
  public UILabel description;
  public UISpriteProxy icon;

  public override void SetReward(GachaRewards allRewards, Reward reward, bool onscreen) {
    var i18n = PerSceneSingleton<TranslateScene>.Instance;
    // Without translations or model, the page is left unset.
    if ( i18n == null ) {
      return;
    }
    
    var model = Model.Instance;
    if (model == null) {
        return;
    }

    description.text = string.Format( i18n.Get(string.Format("gacha_result_{0}_currency_description", reward.RewardId)), reward.RewardValue);
    Currency currency;
    if ( model.Currencies.TryGetValue(reward.RewardId, out currency)) {
      icon.ChangeAsset(currency.Icon);
    }
    else {
      icon.ChangeAsset(Currency.DefaultIcon);
    }
  }
}
