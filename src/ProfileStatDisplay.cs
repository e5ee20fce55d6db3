/*
 * Shows one number in a UILabel, chosen by which, from the user profile or the polled leaderboard
 * stats, and animates changes with HOTween. OnEnable captures the label's format text, draws the
 * current value at once and subscribes to profile and stats events; OnDisable unsubscribes. Each
 * event reads the new value and tweens the public current field toward it, redrawing the label on
 * every tween update. A value of -1 means unavailable and is drawn as "-".
 */
using UnityEngine;
using TaltaDor.DataModel;
using Holoville.HOTween;
using TaltaDor.Profile;

[RequireComponent(typeof(UILabel))]
public class ProfileStatDisplay : MonoBehaviour {
	public enum Which {BattleEnergy, EventPoints, ASC, Iso8, EventRank}
	public Which which;

	UILabel display;

	[HideInInspector]
	public float current;

	string originalText;

	public EaseType easeType;
	public float animTime = 1f;

	void OnEnable () {
		display = GetComponentInChildren<UILabel>();
		// A label without "{0}" has nowhere to put the number, so it becomes just the slot.
		// originalText is captured only once, so re-enabling after a "-" was drawn does not store
		// the dash as the format.
		if (!display.text.Contains("{0}")) {
			display.text = "{0}";
		}

		if(originalText == null) {
			originalText = display.text;
		}

		current = GetValue(false);

		OnScoreUpdateCallback();
		
		Singleton<SessionManager>.Instance.ProfileUpdated += OnProfileUpdated;
		Singleton<PolledStatsManager>.Instance.StatsUpdated += OnStatsUpdated;
	}
	
	void OnDisable () {
		Singleton<SessionManager>.Instance.ProfileUpdated -= OnProfileUpdated;
		Singleton<PolledStatsManager>.Instance.StatsUpdated -= OnStatsUpdated;
	}

	public void OnProfileUpdated(Profile profile) {
		Debug.Assert(ReferenceEquals(profile, Singleton<SessionManager>.Instance.UserProfile));
		RefreshValue();
	}

	void OnStatsUpdated() {
		RefreshValue();
	}

	void RefreshValue() {
		float newValue = GetValue(true);
		// When there was no data before (negative), the value jumps straight to the new number
		// instead of tweening up from -1.
		if (current<0) {
			current = newValue;
			OnScoreUpdateCallback();
			return;
		}
		
	    // The tween finds the field by the name "current", so renaming that field breaks the
	    // animation.
	    HOTween.To( this, animTime,
	        new TweenParms()
	        	.Prop("current", newValue)
	            .Ease(easeType)
	          	.AutoKill(true)
	            .OnUpdate(OnScoreUpdateCallback)
	        );
	}
	void OnScoreUpdateCallback() {
		if(current < 0) {
			display.text = "-";
		} else {
			if(display.text != originalText) {
				display.text = originalText;
			}
			// "#,###0" groups thousands and rounds; for example, 12345.6 becomes "12,346".
			display.SetLocalizationParameters(current.ToString("#,###0"));
		}
	}
	
	/// <summary>
	/// Returns -1 when there is no profile, or when an event value is requested and no leaderboard
	/// position is known.
	/// </summary>
	long GetValue(bool inAnimated) {
		Profile userProfile = Singleton<SessionManager>.Instance.UserProfile;
		if(userProfile == null) {
			return -1;
		}
		PolledStatsManager s = Singleton<PolledStatsManager>.Instance;
		switch(which) {
		case Which.BattleEnergy:
			return userProfile.GetBattleEnergy();
		case Which.ASC:
			return userProfile.GetCurrency((CurrencyId)DataModelConstants.Asc);
		case Which.Iso8:
			return userProfile.GetCurrency((CurrencyId)DataModelConstants.Iso8);
		case Which.EventPoints:
			if(s.myLeaderboardPos != null) {
				return (long)s.myLeaderboardPos.Score;
			}
			break;
		case Which.EventRank:
			if(s.myLeaderboardPos != null) {
				return s.myLeaderboardPos.Rank;
			}
			break;
		}
		return -1;
	}
}
