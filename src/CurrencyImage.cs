/*
 * On Start, sets the required sprite proxy to a currency's icon. The id comes from custom, or,
 * when custom is empty, from the constant for the chosen standard currency.
 */
using UnityEngine;
using TaltaDor.DataModel;

[RequireComponent(typeof(UISpriteProxy))]
public class CurrencyImage : MonoBehaviour
{
    public string custom;
    public Standard standard = Standard.Iso8;
    public enum Standard
    {
        Custom,
        BattleEnergy,
        ASC,
        Iso8
    }
    
    void Start()
    {
        if (string.IsNullOrEmpty(custom))
        {
            // Custom has no case, so an empty custom field stays empty and the default icon is
            // used.
            switch (standard)
            {
            case Standard.ASC:
                custom = DataModelConstants.Asc;
                break;
            case Standard.BattleEnergy:
                custom = DataModelConstants.BattleEnergy;
                break;
            case Standard.Iso8:
                custom = DataModelConstants.Iso8;
                break;
            }
        }
        UISpriteProxy image = GetComponent<UISpriteProxy>();
        
        Currency currency = null;
        if (!string.IsNullOrEmpty(custom) && 
            Model.Instance != null &&
            Model.Instance.Currencies.TryGetValue(custom, out currency))
        {	
            image.ChangeAsset(currency.Icon);
        }
        
        // Reached when the id is empty, when no model exists, or when the id is not in Currencies.
        if (currency == null)
        {
            image.ChangeAsset(Currency.DefaultIcon);
        }
    }
}
