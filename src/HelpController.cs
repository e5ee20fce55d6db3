/*
 * A help subscreen: when ready, it resyncs the scroller bounds and scrolls to the start. It then
 * formats the ID label's translated text with the player's id.
 */
using UnityEngine;
using TaltaDor.DataModel;
using TaltaDor.Profile;

public class HelpController : HamburgerSubscreen<HelpController> {
    public CamScroller scroller;
    public UILabel lcdIdLabel;

    public void OnReady()
    {
        scroller.SyncBounds();
        scroller.JumpToValue(0);
        lcdIdLabel.text = string.Format(PerSceneSingleton<TranslateScene>.Instance.Get(lcdIdLabel.text), 
            Singleton<SessionManager>.Instance.UserProfile.PlayerId.ToString());
    }
}
