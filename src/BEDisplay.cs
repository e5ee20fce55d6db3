/*
 * Shows the user's battle energy on NGUI widgets as a progress bar fill, a "cur/max" label and a
 * countdown to the next recharge. Start and OnEnable pull the session's current profile, and the
 * ProfileUpdated event calls OnProfileUpdated again. That method stores the profile and restarts
 * the ManageTimeToNext loop, but only while the object is active in the hierarchy. The loop
 * redraws all widgets every half second.
 */
using UnityEngine;
using System.Collections;
using TaltaDor.DataModel;
using TaltaDor.Profile;

public class BEDisplay : MonoBehaviour {

	public UIProgressBar progress;
	public UILabel value;
	public UILabel timeToNext;
	public UILabel timeLabel;
	public TimeFormatUtils.Style timeStyle;

	Profile profile;

	CurrencyId theId = (CurrencyId)DataModelConstants.BattleEnergy;

	/// <summary>
	/// Created once and reused on every pass of the loop; the wait is half a second.
	/// </summary>
	WaitForSeconds waitASecond = new WaitForSeconds(.5f);

	void Start() {
		OnProfileUpdated(Singleton<SessionManager>.Instance.UserProfile);
		Singleton<SessionManager>.Instance.ProfileUpdated += OnProfileUpdated;

		// The text is replaced only when it has no format specifier, so a prefab's own format
		// survives. The formatted time reaches the "{0}" slot later through
		// SetLocalizationParameters.
		if(timeToNext != null && ! timeToNext.text.HasFormatSpecifier()){
			timeToNext.text = PerSceneSingleton<TranslateScene>.Instance.Get("time_to_next_be", "next: {0}");
		}
	}

	void OnEnable() {
		OnProfileUpdated(Singleton<SessionManager>.Instance.UserProfile);
	}

	void OnDestroy() {
		Singleton<SessionManager>.Instance.ProfileUpdated -= OnProfileUpdated;
	}

	public void OnProfileUpdated(Profile profile) {
		Debug.Assert(ReferenceEquals(profile, Singleton<SessionManager>.Instance.UserProfile));
		this.profile = profile;

		// Stops every coroutine on this behaviour first, so repeated profile updates never leave
		// two loops running.
		StopAllCoroutines();
		// If off, just reset the countdown
		if (gameObject.activeInHierarchy) {
			StartCoroutine(ManageTimeToNext());
		}
	}

	IEnumerator ManageTimeToNext() {
		while (true) {
			// Waits one frame at a time until a profile has been stored.
			while(profile == null) {
				yield return 0;
			}
			
			int cur = profile.GetCurrency(theId);
			int max = profile.GetRechargeMaxCurrency(theId);

			
			// A max of zero is skipped to avoid dividing by it; for example cur 3 and max 12 give
			// a fill of 0.25.
			if(progress != null && max != 0) {
				progress.value = (float)cur / (float)max;
			}
		
			if(value != null) {
				value.text = string.Format("{0}/{1}", cur, max);
			}
			
			float secs = 0f;
			secs = profile.GetSecondsForNextCurrencyRecharge(theId);
			// Zero or negative seconds means no recharge is pending, so the countdown is hidden
			// and the loop polls again. The time label is hidden only when the countdown label is
			// assigned.
			if(secs <= 0) {
				if(timeToNext != null) {
					timeToNext.gameObject.SetActive(false);
					if(timeLabel != null) {
						timeLabel.gameObject.SetActive(false);
					}
				}
				yield return waitASecond;
				continue;
			} 
			
			if(timeToNext != null) {
				timeToNext.gameObject.SetActive(true);
				timeToNext.SetLocalizationParameters(TimeFormatUtils.FormatSeconds(secs, timeStyle));
			}
			
			if(timeLabel != null) {
				timeLabel.gameObject.SetActive(true);
			}

			yield return waitASecond;
		}
	}
}
