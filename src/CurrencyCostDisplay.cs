/*
 * Shows a price. It puts the currency's icon on the icon sprite and its shadow and fills the cost
 * label with the count. It changes nothing when the translation scene or the data model instance
 * is null.
 */
using TaltaDor.DataModel;
using TaltaDor.Profile;
using UnityEngine;

public class CurrencyCostDisplay : MonoBehaviour
{
    public UISpriteProxy costCurrency;
    public UISpriteProxy costCurrencyShadow;
    public UILabel costLabel;

    public void SetCost(CurrencyId costId, int countValue)
    {
        TranslateScene tl = PerSceneSingleton<TranslateScene>.Instance;
        if (tl == null)
        {
            return;
        }

        Model dataModel = Model.Instance;
        if (dataModel == null)
        {
            return;
        }

        Currency costCurrency;
        // An id missing from Currencies leaves both icons as they were, but the label is still
        // set.
        if (dataModel.Currencies.TryGetValue(costId.Value, out costCurrency))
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

        if (this.costLabel != null)
        {
            // Text that already holds a "{0" placeholder is kept; otherwise the label takes the
            // translated "store_cost_<id>_label" string before countValue is applied as its
            // parameter.
            if (!this.costLabel.text.Contains("{0"))
            {
                this.costLabel.text = tl.Get("store_cost_" + costId.Value + "_label");
            }
            this.costLabel.SetLocalizationParameters(countValue);
        }
    }
}
