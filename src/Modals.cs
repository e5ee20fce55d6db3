/*
 * Builds StandardPopupDataModel instances for one-button, no/yes and cancel/ok popups, with texts
 * looked up in the per-scene TranslateScene. One uses the given strings unchanged when no
 * TranslateScene is found, while NoYes and CancelOk use the instance directly. In the two-button
 * forms, each label tries a code-specific key first and then a default key.
 */
using UnityEngine;
using System;

public class Modals: StandardPopupDataModel {

    public static StandardPopupDataModel One(string title, string message, string buttonLabel, Action buttonAction = null) {
        // if localization is loaded, override
        string _title = title;
        string _message = message;
        string _buttonLabel = buttonLabel;
        if (PerSceneSingleton<TranslateScene>.FindInstance() != null) {
            _title = PerSceneSingleton<TranslateScene>.Instance.Get(title);
            _message = PerSceneSingleton<TranslateScene>.Instance.Get(message);
            _buttonLabel = PerSceneSingleton<TranslateScene>.Instance.Get(buttonLabel);
        }
        
        return StandardPopupDataModel.Full(_title, _message, null, null, _buttonLabel, buttonAction);
    }

    public static StandardPopupDataModel One(string localizationCode, Action buttonAction = null) {
        // Derives three keys from one code, e.g. "quit" gives "quit_title", "quit_message" and
        // "quit_label".
        return One(localizationCode + "_title", localizationCode + "_message", localizationCode + "_label", buttonAction);
    }

    public static StandardPopupDataModel NoYes(string localizationCode, Action yesAction, Action noAction = null, string customMessage = null) {
         
        TranslateScene ts = PerSceneSingleton<TranslateScene>.Instance;
        string title = ts.Get(localizationCode + "_title");
        string noLabel;
        string yesLabel;

        // A null or empty customMessage means the "_message" key is used instead.
        if (String.IsNullOrEmpty(customMessage)) {
            customMessage = ts.Get(localizationCode + "_message");
        }
        
        if (!ts.TryGet(localizationCode + "_ok_label", out yesLabel)) {
            yesLabel = ts.Get("default_yes_label");
        }
        
        if (!ts.TryGet(localizationCode + "_cancel_label", out noLabel)) {
            noLabel = ts.Get("default_no_label");
        }
        
        // Full takes the no label and action before the yes ones, so yes sits in the second button
        // slot.
        return StandardPopupDataModel.Full(title, customMessage, noLabel, noAction, yesLabel, yesAction);
    }

    public static StandardPopupDataModel CancelOk(string localizationCode, Action okAction, Action cancelAction = null, string customMessage = null) {
         
        TranslateScene ts = PerSceneSingleton<TranslateScene>.Instance;
        string title, okLabel, cancelLabel;
        // Every lookup here goes through TryGet; only the label lookups check its result, falling
        // back to "default_ok_label" and "default_cancel_label".
        ts.TryGet(localizationCode + "_title", out title);
        if (String.IsNullOrEmpty (customMessage)) {
            ts.TryGet(localizationCode + "_message", out customMessage);
        }
        if (!ts.TryGet(localizationCode + "_ok_label", out okLabel)) {
            ts.TryGet("default_ok_label", out okLabel);
        }
        
        if (!ts.TryGet(localizationCode + "_cancel_label", out cancelLabel)) {
            ts.TryGet("default_cancel_label", out cancelLabel);
        }
        
        return StandardPopupDataModel.Full(title, customMessage, cancelLabel, cancelAction, okLabel, okAction);
    }
}
