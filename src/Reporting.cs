using LitJson;

/// <summary>
/// Sends a game event (such as the navigation between scenes) to the platform SDK's analytics,
/// without the player state that AnalyticsReporting's own events carry.
/// </summary>
public static class Reporting
{
	public static void Report(string category, string eventId, JsonData payload, bool log)
	{
		if (log)
		{
			Log.Debug("Report {0}/{1}: {2}", category, eventId, payload.ToJson());
		}
		LCD.LCDSDK.ReportEvent(category, eventId, null, payload.ToJson(), JsonData.JsonDataAsDictionary().ToJson());
	}
}
