/*
 * Localizes the UIWidget on this object through the scene's TranslateScene: a UILabel gets
 * translated text, and a UISprite gets a translated sprite name. It localizes at Start, on later
 * enables once started, and on OnLocalize messages only if the language changed since the last
 * success.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class TranslateWidget : MonoBehaviour
{
    public string key;
    
    string mLanguage;
    bool mStarted = false;

    public bool isReady { get { return mStarted; } }

    void OnLocalize (TranslateScene loc)
    {
        if (mLanguage != Singleton<TranslateManager>.Instance.GetLanguage())
            Localize();
    }
    void OnEnable()
    {
        // Before Start has run, enabling does nothing, since Start performs the first pass.
        if(mStarted && PerSceneSingleton<TranslateScene>.FindInstance() != null)
            Localize();
    }
    void Start()
    {
        mStarted = true;
        if(PerSceneSingleton<TranslateScene>.FindInstance() != null)
            Localize();
    }

    public void Localize()
    {
        TranslateScene loc = PerSceneSingleton<TranslateScene>.Instance;
        UIWidget toFix = GetComponent<UIWidget>();
        UILabel label = toFix as UILabel;
        UISprite sprite = toFix as UISprite;

        // If this is the first call, determine the initial values.
        if (string.IsNullOrEmpty(mLanguage) && string.IsNullOrEmpty(key) && label != null) key = label.text;
        // On the first pass with an empty key, the label's current text is taken as the key.
        if (string.IsNullOrEmpty(key)) return;

        string toSet;
        if(loc.TryGet(key, out toSet)) 
        {
            if (label != null)
            {
                UIInput input = NGUITools.FindInParents<UIInput>(label.gameObject);
                // When the label belongs to a UIInput, the translation goes to defaultText instead
                // of the label text.
                if (input != null && input.label == label)
                {
                    input.defaultText = toSet;
                }
                else label.text = toSet;
            }
            else if (sprite != null)
            {
                sprite.spriteName = toSet;
                // MakePixelPerfect resizes the sprite to the new sprite's dimensions.
                sprite.MakePixelPerfect();
            }
            // mLanguage is recorded only after a successful lookup, so a failed lookup is retried
            // on the next OnLocalize.
            mLanguage = Singleton<TranslateManager>.Instance.GetLanguage();
        }
    }
}
