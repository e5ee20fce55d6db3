/*
 * Shows one day of the login bonus. It turns on only the group that matches the state, labels the
 * item with the bonus id, and picks the reward icon by looking the reward up in the data model
 * according to its type. The icon is then tinted with the tweakIcon color for that state.
 */
using UnityEngine;
using TaltaDor.DataModel;

public class LoginBonusItem : MonoBehaviour {
	public GameObject futureGroup;
	public GameObject currentGroup;
	public GameObject passedGroup;
	
	public Color[] tweakIcon;
	public UISpriteProxy icon;

	/// <summary>
	/// The values match the results of the int comparison that LoginBonusController casts into this
	/// enum.
	/// </summary>
	public enum State : int {
		Passed = -1,
		Current = 0,
		Future = 1
	}

	public void SetState(DailyLoginBonus setup, State state) {
		futureGroup.SetActive(state == State.Future);
		currentGroup.SetActive(state == State.Current);
		passedGroup.SetActive(state == State.Passed);
		
		UILabel label = GetComponentInChildren<UILabel>();
		label.text = setup.DailyLoginBonusId;
		
		Model db = Model.Instance;
		// Without a data model, both the icon and its tint stay unchanged.
		if(db == null) {
			return;
		}
		
		// Currency and CurrencyItem fall back to a default icon when the lookup fails. Suit and
		// XpCharacterItem keep the previous icon, and other reward types leave the icon alone.
		switch(setup.RewardType) {
			case RewardType.Currency: {
				TaltaDor.DataModel.Currency currency;
				if(db.Currencies.TryGetValue(setup.RewardId, out currency)) {
					icon.ChangeAsset(currency.Icon);
				} else {
					icon.ChangeAsset(Currency.DefaultIcon);
				}
			break;
			}
			case RewardType.CurrencyItem: {
				TaltaDor.DataModel.CurrencyItem currency_item;
				if(db.CurrencyItems.TryGetValue(setup.RewardId, out currency_item)) {
					icon.ChangeAsset(currency_item.Icon);
				} else {
					icon.ChangeAsset(CurrencyItem.DefaultIcon);
				}
			break;
			}
			case RewardType.Suit: {
				CharacterSkin skin;
				if(db.Skins.TryGetValue(setup.RewardId, out skin)) {
					icon.ChangeAsset(skin.Icon);
				}
			break;
			}
			case RewardType.XpCharacterItem: {
				CharacterXpItem xpItem;
				if(db.CharacterXpItems.TryGetValue(setup.RewardId, out xpItem)) {
					icon.ChangeAsset(xpItem.IconSprite);
				}
			break;
			}
		}
		
		// Subtracting Passed maps Passed, Current and Future to 0, 1 and 2, so tweakIcon needs at
		// least three entries.
		icon.GetComponent<UISprite>().color = tweakIcon[state - State.Passed];
	}
}
