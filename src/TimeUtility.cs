using System;

/// <summary>
/// The server's clock: timestamps are milliseconds since 1970 (UTC). ServerTs is 0 until the
/// server's time is known (SetServerTs, from a heartbeat answer); after that it runs on from the
/// local clock.
/// </summary>
public static class TimeUtility
{
	static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	static long offset;
	static bool known;

	public static long ServerTs
	{
		get { return known ? LocalTs + offset : 0; }
	}

	public static void SetServerTs(long serverTs)
	{
		offset = serverTs - LocalTs;
		known = true;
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

	static long LocalTs
	{
		get { return (long)(DateTime.UtcNow - epoch).TotalMilliseconds; }
	}
}
