/*
 * Shows a price by looking up the currency's icon in the data model for both sprites and giving
 * the label a localized string with the amount as its parameter. It returns with nothing changed
 * if the model or the scene's translator is missing.
 */
using System;
using UnityEngine;

public class CurrencyDisplay : MonoBehaviour
{
	public UISpriteProxy costCurrency;
	public UISpriteProxy costCurrencyShadow;
	public UILabel costLabel;
	public string costLabelKey = "store_cost_{0}_label";

	public void SetCost(TaltaDor.Profile.CurrencyId currencyId, int amount)
	{
		if (TaltaDor.DataModel.Model.Instance == null)
		{
			return;
		}

		TranslateScene translate = PerSceneSingleton<TranslateScene>.Instance;
		if (translate == null)
		{
			return;
		}

		TaltaDor.DataModel.Currency currency;
		if (TaltaDor.DataModel.Model.Instance.Currencies.TryGetValue(currencyId.Value, out currency))
		{
			if (costCurrency != null)
			{
				costCurrency.ChangeAsset(currency.Icon);
			}
			if (costCurrencyShadow != null)
			{
				costCurrencyShadow.ChangeAsset(currency.Icon);
			}
		}

		if (costLabel != null)
		{
			// A label whose text already holds a "{0" placeholder keeps its text. Otherwise the
			// text is translated from costLabelKey formatted with currencyId.Value, and the amount
			// is then passed as its parameter.
			if (!costLabel.text.Contains("{0"))
			{
				// setup text via localization
				costLabel.text = translate.Get(string.Format(costLabelKey, currencyId.Value), null);
			}
			// set localization parameters for formatting
			costLabel.SetLocalizationParameters(new object[]{amount});
		}
	}
}
