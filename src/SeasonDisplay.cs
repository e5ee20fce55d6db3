/*
 * Fills a UILabel with one piece of information about the current season: a localised text, a
 * start or end date, or a live countdown. On Start, on each re-enable after Start, and on every
 * data model update, OnDatamodelUpdated stops the running watch and timer coroutines and restarts
 * Watch. Watch writes the chosen value, then sleeps until the next season boundary and repeats, so
 * the label follows seasons as they end and begin.
 */
using System;
using UnityEngine;
using System.Collections;
using TaltaDor.DataModel;
using TaltaDor.Profile;

[RequireComponent(typeof(UILabel))]
public class SeasonDisplay : MonoBehaviour {
	public enum Which { Name, Title, Subtitle, Description, Countdown, CountdownPromo, StartDateShort, StartDateLong, EndDateShort, EndDateLong }
	public Which which;

	UILabel display;
	IEnumerator watchCoroutine;
	IEnumerator timerCoroutine;
	/// <summary>
	/// OnEnable runs before Start, so this flag keeps it from acting until Start has set up the
	/// label and the subscription.
	/// </summary>
	bool ready = false;

	void Start() {
		display = GetComponentInChildren<UILabel>();
		if (!display.text.Contains("{0}")) {
			display.text = "{0}";
		}

		OnDatamodelUpdated(Model.Instance);
		
		Singleton<SessionManager>.Instance.DatamodedUpdated += OnDatamodelUpdated;
		ready = true;
	}

	void OnDestroy() {
		Singleton<SessionManager>.Instance.DatamodedUpdated -= OnDatamodelUpdated;
	}

	void OnDatamodelUpdated(Model model) {
		// A null model is ignored, and the previous text and coroutines keep running.
		if(model == null) {
			return;
		}
		
		if (watchCoroutine != null) {
			StopCoroutine(watchCoroutine);
		}

		if (timerCoroutine != null) {
			StopCoroutine(timerCoroutine);
		}

		watchCoroutine = Watch();

		StartCoroutine(watchCoroutine);
	}

	void OnDisable() {
		Singleton<SessionManager>.Instance.DatamodedUpdated -= OnDatamodelUpdated;
	}

	void OnEnable() {
		if(ready) {
			OnDatamodelUpdated(Model.Instance);
			
			Singleton<SessionManager>.Instance.DatamodedUpdated += OnDatamodelUpdated;
		}
	}

	void SetString(string code, Season s) {
		TranslateScene ts = PerSceneSingleton<TranslateScene>.Instance;
		// The translation key embeds the season id; for example, id "s3" turns "event_{0}_name"
		// into "event_s3_name". The translated text is upper-cased.
		var t = ts.Get(String.Format(code, s.SeasonId));
		display.SetLocalizationParameters(t.ToUpper());
	}

	IEnumerator Watch() {
		while (true) {
			Season s = Season.Current;

			switch (which) {
			case Which.Countdown:
				// The countdown runs in its own coroutine, so Watch can sleep meanwhile. Once the
				// season has ended, a dash is shown instead.
				if (s.EndTime > TimeUtility.ServerTs) {
					timerCoroutine = TimeFormatUtils.CountdownTimer(Season.SecondsToNext(), display, TimeFormatUtils.Style.Largest, 0.5f);
					StartCoroutine(timerCoroutine);
				} 
				else {
					display.SetLocalizationParameters("-");
				}
				break;
			case Which.CountdownPromo:
				if (s.EndTime > TimeUtility.ServerTs) {
					timerCoroutine = TimeFormatUtils.CountdownTimer(Season.SecondsToPromo(), display, TimeFormatUtils.Style.Largest, 0.5f);
					StartCoroutine(timerCoroutine);
				} 
				else {
					display.SetLocalizationParameters("-");
				}
				break;
            case Which.Name:
				SetString("event_{0}_name", s);
				break;
			case Which.Title:
				SetString("event_{0}_title", s);
				break;
			case Which.Subtitle:
				SetString("event_{0}_subtitle", s);
				break;
			case Which.Description:
				SetString("event_{0}_description", s);
				break;
            case Which.EndDateShort:
                display.SetLocalizationParameters(TimeUtility.ToDateTime(s.EndTime).ToShortDateString());
                break;
            case Which.EndDateLong:
                display.SetLocalizationParameters(TimeUtility.ToDateTime(s.EndTime).ToLongDateString());
                break;
            case Which.StartDateShort:
                display.SetLocalizationParameters(TimeUtility.ToDateTime(s.StartTime).ToShortDateString());
                break;
            case Which.StartDateLong:
                display.SetLocalizationParameters(TimeUtility.ToDateTime(s.StartTime).ToLongDateString());
                break;
			}

			long now = TimeUtility.ServerTs;
			float delay;
			// A live, non-default season wakes at its end; otherwise Watch wakes at the next
			// start. A non-positive delay ends the loop, leaving the last text until the next
			// model update.
			if(s.SeasonId != "default" && s.StartTime <= now && s.EndTime > now) {
				delay = Season.SecondsToNext();
			} else {
				delay = Season.SecondsToNextStart();
			}
			if(delay > 0) {
				yield return new WaitForSeconds(delay);
			}
			else {
				yield break;
			}
			
		}
	}
}
