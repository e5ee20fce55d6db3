/*
 * Shows a web page in an embedded view for a navigation entry. The title is the translated
 * siteCode, upper-cased. The URL is the data-model string setting keyed by siteCode, falling back
 * to the entry's defaultAddress.
 */
using UnityEngine;

public class SiteController : MySubscreen<SiteController>
{
    public class NavEntry : BaseNavEntry
    {
        public NavEntry() { myScene = SceneRegistry.Scene.SiteScene; }
        
        public string siteCode;
        public string defaultAddress;
    }

    public WebView_NGUI web;
    public UILabel title;

    void OnReady(NavEntry model)
    {
        Log.Warning("SiteController.OnReady()");

        var translate = PerSceneSingleton<TranslateScene>.Instance;
        if (null == translate) { Log.Warning("translate = NULL!"); }

        if (null == model)
        {
            Log.Error("No model object setup? How did we get here?");
            return;
        }

        string translatedTitle;
        // A missing translation leaves the title empty.
        if (!translate.TryGet(model.siteCode, out translatedTitle))
        {
            translatedTitle = string.Empty;
        }

        title.text = translatedTitle.ToUpper();

        string url = null;
        var datamodel = TaltaDor.DataModel.Model.Instance;
        // With no model, or a missing or empty setting, the entry's defaultAddress is used.
        if (null != datamodel) { datamodel.StringSettings.TryGetValue(model.siteCode, out url); }
        if (string.IsNullOrEmpty(url)) { url = model.defaultAddress; }

        HomeController.ShowSubscreenTitle(HomeController.SubscreenName.Website);
        web.SetUrl(url);
        web.ViewVisible = true;
    }

    public void OnDisable()
    {
        // Navigates the view away whenever the screen is disabled.
        web.SetUrl("about:none");
    }
}
