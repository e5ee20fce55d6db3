using System;

/// <summary>
/// The server's clock: timestamps are milliseconds since 1970 (UTC). ServerTs is the lobby
/// server's time (SessionManager.LobbyServerTime), 0 until its first heartbeat answer.
/// </summary>
public static class TimeUtility
{
	static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public static long ServerTs
	{
		get
		{
			ServerTime lobbyTime = Singleton<SessionManager>.Instance.LobbyServerTime;
			return lobbyTime != null ? lobbyTime.Now().Value : 0;
		}
	}

	/// <summary>
	/// Seconds from now (server time) until the timestamp; negative once it has passed.
	/// </summary>
	public static float SecondsToTimeout(long timestamp)
	{
		return (timestamp - ServerTs) / 1000f;
	}

	/// <summary>
	/// The timestamp as a local date and time.
	/// </summary>
	public static DateTime ToDateTime(long timestamp)
	{
		return epoch.AddMilliseconds(timestamp).ToLocalTime();
	}
}
