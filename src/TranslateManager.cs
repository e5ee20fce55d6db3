/*
 * Loads a localization string table for the current language, from StreamingAssets at Start and
 * optionally from a CDN base URL, and serves lookups from it. Tables are Thrift-deserialized, then
 * keys are lowercased with underscores removed, so lookups ignore case and underscores.
 * downloadInProgress records the most recent requested path, and a successful load whose path no
 * longer matches is discarded. Until a load succeeds the table is empty and Get returns the
 * default or the key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using TaltaDor.StringTable;

public class TranslateManager : Singleton<TranslateManager>
{
    string downloadInProgress = null;
    Dictionary<string, string> stringTable = new Dictionary<string, string>();

    public TranslateManager() {}

    public void Start()
    {
        string language = GetLanguage();

        // Localization files are stored locally in Streaming Assets as backup fallback.
        string localpath = string.Format("{0}/L_{1}.bin", Application.streamingAssetsPath, language);
        StartCoroutine(LoadStrings(localpath));
    }

    IEnumerator LoadStrings(string localPath)
    {
        Log.Info("TranslateManager: downloading strings file {0}", localPath);
        // Recording the path here lets a newer LoadStrings call supersede this one.
        downloadInProgress = localPath;
        WWW download = new WWW(localPath);
        yield return download;

        // A failed read keeps whatever table is already loaded.
        if (download.error != null)
        {
            Log.Warning("TranslateManager: failed to load file {0}", localPath);
            downloadInProgress = null;
            yield break;
        }

        StringTable target;
        // Load returns an error string, null on success, and fills target through the out
        // parameter.
        string error = ThriftUtility.Load<StringTable>(download.bytes, "string table", out target);
        if (error != null)
        {
            Log.Error("TranslateManager: thrift de-serialzation error: {0}", error);
        }
        else if (localPath != downloadInProgress)
        {
            // A newer request has replaced this one, so the result is dropped and
            // downloadInProgress is left for that request.
            yield break;
        }
        else
        {
            stringTable = DecorateLocalizationTable(target.Table);
            Log.Info("TranslateManager: LoadStrings success, received {0} keys for {1}", stringTable.Count, GetLanguage());
        }

        downloadInProgress = null;
    }

    Dictionary<string, string> DecorateLocalizationTable( Dictionary<string,string> dictionary )
    {
        if(dictionary == null) return dictionary;
        Dictionary<string, string> target = new Dictionary<string,string>(dictionary.Count);

        foreach(KeyValuePair<string,string> kvp in dictionary)
        {
            // Example: key "Menu_Title" becomes "menutitle", and a literal backslash-n in a value
            // becomes a real newline; keys that collide after normalizing keep the last value.
            target[kvp.Key.ToLower().Replace("_",string.Empty)] = kvp.Value.Replace("\\n","\n");
        }
        return target;
    }

    public void DownloadStringsFromCDN(string baseUrl)
    {
        string language = GetLanguage();
        
        // Download current CDN version.
        string cdnpath = string.Format("{0}L_{1}.bin", baseUrl, language);
        // A repeat request for the path already loading is skipped.
        if (cdnpath == downloadInProgress)
            return;
        StartCoroutine(LoadStrings(cdnpath));
        return;
    }

    public string GetLanguage()
    {
        SystemLanguage language = Application.systemLanguage;

        // Force language from console
        if (AppConfig.forceLanguage != SystemLanguage.Afrikaans)
        {
            language = AppConfig.forceLanguage;
            Log.Warning("Game language has been forced to {0}", language);
        }

        // The tester language takes precedence even over a forced language.
        if (AppConfig.useMadeUpTesterLanguage)
        {
            return "laNZ";
        }

        switch(language)
        {
            case SystemLanguage.English: return "enUS";
            case SystemLanguage.German : return "deDE";
            case SystemLanguage.Spanish: return "esES";
            case SystemLanguage.French : return "frFR";
            case SystemLanguage.Italian: return "itIT";
            case SystemLanguage.Portuguese: return "ptBR";

            default:
                // Any other language, forced or not, falls back to enUS.
                Log.Warning("Unsupported language {0}, defaulting to enUS", language);
                return "enUS";
        };
    }

    // Lookup item from localization table.
    // Return value indicates whether key was found.
    public bool TryGet(string key, out string val)
    {
        // The key is normalized the same way as the table keys, so "Menu_Title" finds "menutitle".
        return stringTable.TryGetValue(key.ToLower().Replace("_",string.Empty), out val);
    }
    // Lookup item from localization table, but return a default value if key not found. If no default then return the key
    public string Get(string key, string defaultValue = null)
    {
        string text;

        // A missing key with no default returns the key itself.
        if(TryGet(key, out text))
            return text;
        else
            return defaultValue != null ? defaultValue : key;
    }
}
