/*
 * Shows a countdown on a label, picking a days/hours, hours/minutes or minutes/seconds template by
 * the size of the time left. SetCountdown stores the milliseconds left and the end time, then
 * activates the object. OnEnable resyncs against the server clock when one is known. Update
 * subtracts frame time, and the object disables itself once nothing is left.
 */
using System;
using UnityEngine;

public class TimeCountdownDisplay : MonoBehaviour
{
	[Serializable]
	public struct TranslateKey
	{
		public string dayHour;
		public string hourMin;
		public string minSec;
	}

	public UILabel label;

	public TranslateKey translateKey;
	
	private long timeLeft;
	private long endAt;
	private int lastDays = -1;
	private int lastHours = -1;
	private int lastMins = -1;

	string dayHourLeft = " ";
	string hourMinLeft = " ";
	string minSecLeft = " ";

	void Start()
	{
		dayHourLeft = PerSceneSingleton<TranslateScene>.Instance.Get(translateKey.dayHour);
		hourMinLeft = PerSceneSingleton<TranslateScene>.Instance.Get(translateKey.hourMin);
		minSecLeft = PerSceneSingleton<TranslateScene>.Instance.Get(translateKey.minSec);

		// A translated template that lacks {0} or {1} is replaced by a built-in default.
		if (!dayHourLeft.Contains("{0}") || !dayHourLeft.Contains("{1}"))
		{ 
			Debug.LogWarning("Time Countdown String is in wrong formart!");
			dayHourLeft = "{0}d {1}h";
		}

		if (!hourMinLeft.Contains("{0}") || !hourMinLeft.Contains("{1}"))
		{ 
			Debug.LogWarning("Time Countdown String is in wrong formart!");
			hourMinLeft = "{0}h {1}m";
		}		

		if (!minSecLeft.Contains("{0}") || !minSecLeft.Contains("{1}"))
		{ 
			Debug.LogWarning("Time Countdown String is in wrong formart!");
			minSecLeft = "{0}m {1}s";
		}
	}

	void OnEnable()
	{
		long serverTime = TimeUtility.ServerTs;
		if(serverTime != 0)
		{
			timeLeft = this.endAt - serverTime;

			if(timeLeft <= 0)
				gameObject.SetActive(false);
		}
	}

	void Update()
	{
		if(timeLeft > 0)
		{
			timeLeft -= Mathf.RoundToInt(Time.deltaTime*1000);
			DisplayTimeLeft(timeLeft);
		}
	}

	public void SetCountdown(long millisceLeft, long endTime)
	{
		timeLeft = millisceLeft;
		this.endAt = endTime;

		// Less than 1.5 seconds counts as already done: the timer is zeroed and the object is not
		// activated.
		if(timeLeft < 1500)
		{
			timeLeft = 0;
			return;
		}

		gameObject.SetActive(true);
	}

	void DisplayTimeLeft(long time)
	{
		// For 90,061,000 ms this yields 1 day, 1 hour, 1 minute and 1 second, which is shown with
		// the day/hour template.
		var days = (int)(time / TimeConstants.MillisecondsInADay);
		time %= TimeConstants.MillisecondsInADay;
		var hours = (int)(time / 3600000);
		time %= 3600000;
		var mins = (int)(time / 60000);
		time %= 60000;
		var secs = (int)(time / 1000);

		// While days remain, the label changes only when days or hours change. While hours remain,
		// it changes only when hours or minutes change. Under an hour it is rewritten every frame.
		if(days > 0 && days == lastDays && hours == lastHours)
		{
			return;
		}

		if(hours > 0 && hours == lastHours && mins == lastMins)
		{
			return;
		}

		if(days > 0)
		{
			lastDays = days;
			lastHours = hours;

			label.text = string.Format(this.dayHourLeft, days, hours);
		}
		else if(hours > 0)
		{
			lastHours = hours;
			lastMins = mins;

			label.text = string.Format(this.hourMinLeft, hours, mins);
		}
		else if(mins > 0 || secs > 0)
		{
			label.text = string.Format(this.minSecLeft, mins, secs);
		}
		else
		{
			timeLeft = 0;
			gameObject.SetActive(false);
		}
	}
}
