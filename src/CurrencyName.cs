/*
 * On Start, sets the required label to a currency's name, optionally upper-cased. The id comes
 * from custom, or, when custom is empty, from the constant for the chosen standard currency.
 */
using UnityEngine;
using TaltaDor.DataModel;

[RequireComponent(typeof(UILabel))]
public class CurrencyName : MonoBehaviour
{
    public string custom;
    public bool upperCase;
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
        UILabel label = GetComponent<UILabel>();

        Currency currency = null;
        if (!string.IsNullOrEmpty(custom) && 
            Model.Instance != null &&
            Model.Instance.Currencies.TryGetValue(custom, out currency))
        {	
            label.text = currency.name;
        }

        if (currency == null)
        {
            // Used whenever no currency was found, including when the standard is Custom and
            // custom is empty.
            label.text = "Bank";
        }
        
        if (upperCase)
        {
            // Format with no arguments turns doubled braces into single ones and throws on a
            // placeholder such as "{0}"; the result is then upper-cased.
            label.text = string.Format(label.text).ToUpper();
        }
    }
}
