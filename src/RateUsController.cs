/*
 * Counts plays in PlayerPrefs and, once the count reaches a configured threshold, shows a rate-us
 * popup whose yes and no answers each open a second popup. Yes leads to a popup whose confirm
 * opens the configured store link, and no leads to one whose confirm opens the feedback link. The
 * flag key is written before the popup shows, so the chain is offered at most once for as long as
 * the stored prefs persist.
 */
using System;
using TaltaDor.DataModel;
using UnityEngine;

public class RateUsController : MyStandardPopup
{
    public static readonly string RateUsPlayCount = "RateUsPlayCount";
    public static readonly string RateUsPopupFlag = "RateUsPopupFlag";

    public class MyModel : StandardPopupDataModel
    {
        public MyModel(string msg, Action yesAction, Action noAction = null)
        {
            scene = SceneRegistry.Scene.RateUsPopupScene;
            
            title = " ";
            message = msg;

            // Yes is the right-hand button and no the left; the no action may be null.
            rightLabel = PerSceneSingleton<TranslateScene>.Instance.Get("rate_us_popup_yes", "Yes").ToUpper();
            rightAction = yesAction;
            leftLabel = PerSceneSingleton<TranslateScene>.Instance.Get("rate_us_popup_no", "No").ToUpper();
            leftAction = noAction;
        }
    }

    public static void SetRateUsPlayCount()
    {
        int curCount = 0;
        if (PlayerPrefs.HasKey(RateUsPlayCount))
        {
            curCount = PlayerPrefs.GetInt(RateUsPlayCount);      
        }
        // A missing key counts as 0, so the first call stores 1.
        PlayerPrefs.SetInt(RateUsPlayCount, curCount + 1);
    }

    public static void ShowRateUsPopup()
    {
        int playCountMax = TaltaDor.DataModel.Model.Instance.GetIntSetting(TaltaDor.DataModel.Model.Setting.rateUsTriggerCount, 0);
        
        string questionMessage = PerSceneSingleton<TranslateScene>.Instance.Get("rate_us_popup_message_1", null);

        // With a threshold setting of 3, the popup appears on the first check after the third
        // recorded play; with the default of 0, it appears as soon as any count exists.
        if (PlayerPrefs.HasKey(RateUsPlayCount) &&
            false == PlayerPrefs.HasKey(RateUsPopupFlag) &&
            PlayerPrefs.GetInt(RateUsPlayCount) >= playCountMax)
       {
            PlayerPrefs.SetInt(RateUsPopupFlag, 1);
            PopupManager.Show(new MyModel(questionMessage, LikeUsYes, LikeUsNo));
        }
    }

    static void LikeUsYes()
    {
        string rateUsPopupMessage2 = PerSceneSingleton<TranslateScene>.Instance.Get("rate_us_popup_message_2", null);
        PopupManager.Show(new MyModel(rateUsPopupMessage2, RateUsYes));
    }

    static void LikeUsNo()
    {
        string rateUsPopupMessage3 = PerSceneSingleton<TranslateScene>.Instance.Get("rate_us_popup_message_3", null);
        PopupManager.Show(new MyModel(rateUsPopupMessage3, FeedbackYes));
    }

    static void RateUsYes()
    {
        string linkAndroid = string.Empty;

        linkAndroid = TaltaDor.DataModel.Model.Instance.GetStringSetting(TaltaDor.DataModel.Model.Setting.rateUsLinkAndroid, string.Empty);

        if (linkAndroid != string.Empty)
        {
            Application.OpenURL(linkAndroid);
        }
    }

    static void FeedbackYes()
    {
        string linkAndroid = string.Empty;
        
        linkAndroid = TaltaDor.DataModel.Model.Instance.GetStringSetting(TaltaDor.DataModel.Model.Setting.rateUsLinkiOS, string.Empty);

        if (linkAndroid != string.Empty)
        {
            Application.OpenURL(linkAndroid);
        }
    }
}
