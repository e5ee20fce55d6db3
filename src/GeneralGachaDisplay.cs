/*
 * Fills the parts shared by gacha offers: the translated title and description, suit foreground
 * and background images from the offer's skin list, and optional text labels. It also keeps the
 * offer and its first skin for other displays to read. If the data model or the translator is
 * missing, it stores the offer and returns before changing any widget.
 */
using TaltaDor.DataModel;
using UnityEngine;

public class GeneralGachaDisplay : MonoBehaviour 
{
    /// <summary>
    /// Links a key in the offer's OtherText map to the label that shows its translation.
    /// </summary>
    [System.Serializable]
    public class TextEntry
    {
        public string key;
        public UILabel target;
    }

    public UILabel          titleLabel;
    public UILabel          descLabel;
    public UISpriteProxy[]  suitFrontImages;
    public UISpriteProxy[]  suitBackImages;
    public TextEntry[]      otherTexts;

    [HideInInspector] public TaltaDor.Gacha.GeneralOfferDisplay   offer;
    /// <summary>
    /// Read by BasicGachaDisplay after SetOffer to pick the suit and skill to show.
    /// </summary>
    [HideInInspector] public CharacterSkin                      firstSkin;
    
    public void SetOffer(TaltaDor.Gacha.GeneralOfferDisplay offer)
    {
        this.offer = offer;

        TaltaDor.DataModel.Model        model = TaltaDor.DataModel.Model.Instance;
        if (model == null)
            return;

        TranslateScene  translator = PerSceneSingleton<TranslateScene>.Instance;
        if (translator == null)
            return;

        // With no skins, the images and firstSkin are left as they were from any earlier call.
        if (offer.Skins.Count > 0)
        {
            // If the first skin id is not in the model, firstSkin is set to the default value.
            model.Skins.TryGetValue(offer.Skins[0], out firstSkin);

            for (int i = 0; i < suitFrontImages.Length; ++i)
            {
                UISpriteProxy       proxy = suitFrontImages[i];
                if (proxy == null)
                    continue;

                CharacterSkin        skin;
                // Slot i shows skin i; slots past the skin count, or with an unknown skin, are
                // hidden. For example, three image slots and two skins leave slot 2 hidden.
                if (i < offer.Skins.Count && model.Skins.TryGetValue(offer.Skins[i], out skin))
                {
                    proxy.gameObject.SetActive(true);
                    proxy.ChangeAsset(skin.StoreForeground);
                }
                else
                {
                    proxy.gameObject.SetActive(false);
                }
            }

            for (int i = 0; i < suitBackImages.Length; ++i)
            {
                UISpriteProxy       proxy = suitBackImages[i];
                if (proxy == null)
                    continue;

                CharacterSkin        skin;
                if (i < offer.Skins.Count && model.Skins.TryGetValue(offer.Skins[i], out skin))
                {
                    proxy.gameObject.SetActive(true);
                    proxy.ChangeAsset(skin.StoreBackground);
                }
                else
                {
                    proxy.gameObject.SetActive(false);
                }
            }
        }

        foreach (TextEntry entry in otherTexts)
        {
            if (entry.target == null)
                continue;

            string        textKey;
            string        textValue;
            // Two lookups in turn: the entry key maps to a translation key in the offer, which is
            // then translated. If either lookup fails, the label is hidden.
            if (offer.OtherText.TryGetValue(entry.key, out textKey) && translator.TryGet(textKey, out textValue))
            {
                entry.target.gameObject.SetActive(true);
                entry.target.text = textValue;
            }
            else
            {
                entry.target.gameObject.SetActive(false);
            }
        }
        
        if (titleLabel != null)
        {
            titleLabel.text = translator.Get(offer.Title);
        }

        if (descLabel != null)
        {
            descLabel.text = translator.Get(offer.Description);
        }
    }
}
