using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Times left, as text: WithZeros gives "05:09" (or "1:05:09" past an hour), Trim drops the empty
/// leading units ("5:09", "9"), Largest gives the largest unit only ("3d", "2h", "5m", "9s").
/// Seconds are rounded up, so a countdown shows 1 until it ends.
/// </summary>
public static class TimeFormatUtils
{
	public enum Style
	{
		WithZeros,
		Trim,
		Largest,
	}

	public static string FormatSeconds(float seconds, Style style)
	{
		int total = Math.Max(0, (int)Math.Ceiling(seconds));
		int days = total / 86400;
		int hours = total / 3600;
		int minutes = total / 60 % 60;
		int secs = total % 60;

		switch (style)
		{
			case Style.Largest:
				if (days > 0) return days + "d";
				if (hours > 0) return hours + "h";
				if (minutes > 0) return minutes + "m";
				return secs + "s";
			case Style.Trim:
				if (hours > 0) return string.Format("{0}:{1:00}:{2:00}", hours, minutes, secs);
				if (minutes > 0) return string.Format("{0}:{1:00}", minutes, secs);
				return secs.ToString();
			default:
				if (hours > 0) return string.Format("{0}:{1:00}:{2:00}", hours, minutes, secs);
				return string.Format("{0:00}:{1:00}", minutes, secs);
		}
	}

	/// <summary>
	/// Counts down on the label every refreshRate seconds until no time is left; the time fills the
	/// label's localization parameter ({0} of its text).
	/// </summary>
	public static IEnumerator CountdownTimer(float secondsLeft, UILabel outputLabel, Style style, float refreshRate = 1f)
	{
		float end = Time.realtimeSinceStartup + secondsLeft;
		while (true)
		{
			float left = Mathf.Max(0f, end - Time.realtimeSinceStartup);
			outputLabel.SetLocalizationParameters(FormatSeconds(left, style));
			if (left <= 0f)
			{
				yield break;
			}
			yield return new WaitForSeconds(Mathf.Min(refreshRate, left));
		}
	}
}
