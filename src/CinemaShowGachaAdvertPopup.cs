/*
 * Shows a gacha advert popup built from the prefab named in advertPrefabName. It ends at once
 * without waiting for the popup to close. An empty name is only logged in Start.
 */
using System.Collections;

using Holoville.HOTween;
using TaltaDor.DataModel;

public class CinemaShowGachaAdvertPopup : CinemaAction
{
    public
    string advertPrefabName;

    void Start()
    {
        if (string.IsNullOrEmpty(advertPrefabName))
        {
            Log.Error("{0} '{1}' has no advert prefab name specified", GetType().Name, name);
        }
    }

    public
    override IEnumerator Run()
    {
        Log.Debug("{0} showing popup '{1}'", GetType().Name, advertPrefabName);
        PopupManager.Show(global::GachaAdvertPopupController.Popup(advertPrefabName));
        yield break;
    }
}
