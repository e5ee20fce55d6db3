/*
 * Fills one store result row from a reward. It picks a description from a translated template or
 * the character name, sets the icon and rarity, and flags new items or skill level-ups. SetResult
 * does nothing until both the translation scene and the data model exist. A reward it cannot
 * resolve ends with a "???" label and the default icon.
 */
using TaltaDor;
using TaltaDor.DataModel;
using Profile = TaltaDor.Profile;
using UnityEngine;

public class StoreResultItem : MonoBehaviour
{
	public UILabel description;
	public UISpriteProxy icon;
	public RarityIcons rarity;
	public GameObject newItem;
	public GameObject skillLevelUp;

	void Awake()
	{
		// We need to recalculate the widths of all labels based on the final translation.
		foreach(var widget in GetComponentsInChildren<UIWidget>())
			widget.SetAnchor((Transform)null);
	}

	public void SetResult(Profile.Reward reward)
	{
		var translateScene = PerSceneSingleton<TranslateScene>.Instance;
		if(translateScene == null)
			return;
		
		// deal with old data
		var model = Model.Instance;
		if(model == null) // not yet ready for model sync
			return;

		// A suit converted to ISO8 is rewritten as an Iso8 currency reward, so it takes the
		// Currency branch below.
		if(reward.RewardType == RewardType.Suit && reward.MainSituation == Profile.RewardSituation.ConvertedToISO8)
		{
			reward.RewardType = RewardType.Currency;
			reward.RewardId = DataModelConstants.Iso8;
		}

		// Both flags are cleared first so a reused row does not keep flags from an earlier reward.
		newItem.SetActive(false);
		skillLevelUp.SetActive(false);

		var splashPage = false;
		switch (reward.RewardType)
		{
			case RewardType.Currency:
				// The key embeds the reward ID, and the template receives RewardValue as {0}. A
				// missing currency entry falls back to the default icon.
				description.text = string.Format(translateScene.Get(string.Format("gacha_result_{0}_currency_description", reward.RewardId)), reward.RewardValue);
				Currency currency;
				if(model.Currencies.TryGetValue(reward.RewardId, out currency))
				{
					icon.ChangeAsset(currency.Icon);
				}
				else
				{
					icon.ChangeAsset(Currency.DefaultIcon);
				}
				rarity.gameObject.SetActive(false);
				splashPage = true;
				break;
			case RewardType.Suit:
				CharacterSkin suit;
				// A missing skin or character breaks out with splashPage still false, which leads
				// to the "???" fallback.
				if(!model.Skins.TryGetValue(reward.RewardId, out suit))
					break;
				var character = suit.Character;
				if(character == null)
					break;
				description.text =  character.name;
				icon.ChangeAsset(suit.Icon);
				rarity.gameObject.SetActive(true);
				rarity.SetRarity(suit.Rarity);
				splashPage = true;

				// Situations other than these four leave both flags hidden.
				switch (reward.MainSituation)
				{
					case Profile.RewardSituation.NewChar:
					case Profile.RewardSituation.NewSuitHigherRarity:
					case Profile.RewardSituation.NewSuitLowerRarity:
						newItem.SetActive(true);
						break;
					case Profile.RewardSituation.SkillLevelUp:
						skillLevelUp.SetActive(true);
						break;
				}
				break;
			case RewardType.CurrencyItem:
				description.text = string.Format(translateScene.Get(string.Format("gacha_result_{0}_currencyItem_description", reward.RewardId)), reward.RewardValue);
				CurrencyItem currencyItem;
				if (model.CurrencyItems.TryGetValue(reward.RewardId, out currencyItem))
				{
					icon.ChangeAsset(currencyItem.Icon);
				}
				else
				{
					icon.ChangeAsset(Currency.DefaultIcon);
				}
				rarity.gameObject.SetActive(false);
				splashPage = true;
				break;
			case RewardType.XpCharacterItem:
				description.text = string.Format(translateScene.Get(string.Format("gacha_result_{0}_xpItem_description", reward.RewardId)), reward.RewardValue);
				CharacterXpItem xpItem;
				if (model.CharacterXpItems.TryGetValue(reward.RewardId, out xpItem))
				{
					icon.ChangeAsset(xpItem.IconSprite);
				}
				else
				{
					icon.ChangeAsset(Currency.DefaultIcon);
				}
				rarity.gameObject.SetActive(false);
				splashPage = true;
				break;
		}

		// Reward types without a case also end here.
		if (!splashPage)
		{
			description.text = "???";
			icon.ChangeAsset(Currency.DefaultIcon);
		}
	}
}
