using UnityEngine;

/// <summary>
/// Lookups first try the scene-qualified key (scene key + subkey + item key) and then the plain
/// item key.
/// </summary>
public class TranslateScene : PerSceneSingleton<TranslateScene>
{
    public string key;
    [HideInInspector]public string subkey;
    
    // Lookup item from localization table, further qualified by the scene localization key.
    public bool TryGet(string key, out string val)
    {
        val = key;
        string qualifiedKey = key.ToLower().Replace("_", string.Empty);
        string localizationKey = this.key;
        if (!string.IsNullOrEmpty(subkey))
        {
            if (!string.IsNullOrEmpty(this.key))
            {
                localizationKey += subkey;
            }
            else
            {
                localizationKey = subkey;
            }
        }

        TranslateManager manager = Singleton<TranslateManager>.Instance;
        // Example: scene key "Shop", subkey "_Sale" and item "Buy_Now" are tried as
        // "shopsalebuynow", then as "buynow".
        if (!string.IsNullOrEmpty(localizationKey) && manager.TryGet(localizationKey.ToLower().Replace("_",string.Empty) + qualifiedKey, out val))
            return true;

        else if (manager.TryGet(qualifiedKey, out val))
            return true;

        return false;
    }
    // Lookup item from localization table, or return a default value if key not found. If no default then return the key
    public string Get(string key, string defaultText = null)
    {
        string text;
        if(!TryGet(key, out text))
        {
            text = defaultText != null ? defaultText : key;
        }
        return text;
    }


    // Handle change in scene.
    void OnWarmTransitionIn()
    {
        // Widgets re-localize only if the language changed since their last successful localize.
        UIRoot.Broadcast("OnLocalize", this);
    }
}
