/*
 * Sets an icon for a gacha bucket's bonus product. A "Skin" bucket shows the skin of its first
 * product id. For any other type, the ProductType string itself is used as an item id. It is tried
 * against currencies, currency items, character XP items and store items in that order, and the
 * first match wins. An unknown bucket id, or an item id found in none of these tables, leaves the
 * icon unchanged.
 */
using TaltaDor.DataModel;
using UnityEngine;

public class BonusItemDisplay : MonoBehaviour 
{
    public UISpriteProxy icon;

    public void SetItem(string gachaBucketId)
    {
        GachaBucket bucket;
        TaltaDor.DataModel.Model model = TaltaDor.DataModel.Model.Instance;
        if (TaltaDor.DataModel.Model.Instance.GachaBuckets.TryGetValue (gachaBucketId, out bucket)) {            
            switch(bucket.ProductType)
            {
            case "Skin":
                CharacterSkin cSkin;
                // Only the first product id is used, so a skin bucket needs at least one product
                // id.
                if (TaltaDor.DataModel.Model.Instance.Skins.TryGetValue (bucket.ProductIds[0], out cSkin))
                {
                    icon.ChangeAsset(cSkin.IconSprite, cSkin.IconAtlas);
                }
                break;

            default:
                    // In this branch the product type string doubles as the item id.
                    string itemId = bucket.ProductType;
                Currency c;
                if (TaltaDor.DataModel.Model.Instance.Currencies.TryGetValue(itemId, out c))
                {
                    icon.ChangeAsset(c.Icon);
                }
                else
                {
                    CurrencyItem i;
                    if (TaltaDor.DataModel.Model.Instance.CurrencyItems.TryGetValue(itemId, out i))
                    {
                        icon.ChangeAsset(i.Icon);
                    }
                    else
                    {
                        CharacterXpItem xpItem;
                        if (TaltaDor.DataModel.Model.Instance.CharacterXpItems.TryGetValue(itemId, out xpItem))
                        {
                            icon.ChangeAsset(xpItem.IconSprite);
                        }
                        else
                        {
                            StoreItem item;

                            if (TaltaDor.DataModel.Model.Instance.StoreItems.TryGetValue (itemId, out item))
                            {
                                icon.ChangeAsset (item.Icon);
                            }
                        }
                    }
                }

                break;
            }
        }
    }
}
