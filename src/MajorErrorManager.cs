using System;
using System.Collections.Generic;

/// <summary>
/// The errors the game can't go past on its own: Show hands each one to every handler attached to
/// Handlers (the error scene controllers), which ask the player to retry or quit. It also keeps the
/// values shared with crash reports and version displays (client, data model and server versions,
/// user and season ids), set and read by SharedDataKey.
/// </summary>
public static class MajorErrorManager
{
	public enum Situation
	{
		/// <summary>The player may try again: the done action runs when they do.</summary>
		Retry,
		/// <summary>The game can't go on: the only answer quits.</summary>
		Fatal,
	}

	/// <summary>
	/// Each handler gets the situation, the action to run once the player has answered, the error
	/// code and the message.
	/// </summary>
	public static event Action<Situation, Action, string, string> Handlers;

	static Dictionary<StartupManager.SharedDataKey, string> values = new Dictionary<StartupManager.SharedDataKey, string>();

	public static void Show(Situation situation, string code, string message, params object[] args)
	{
		Show(situation, null, code, message, args);
	}

	public static void Show(Situation situation, Action done, string code, string message, params object[] args)
	{
		if (args != null && args.Length > 0)
		{
			message = string.Format(message, args);
		}

		Log.Error("Major error ({0}) {1}: {2}", situation, code, message);

		Action<Situation, Action, string, string> handlers = Handlers;
		if (handlers == null)
		{
			return;
		}
		handlers(situation, done ?? delegate {}, code, message);
	}

	public static void SetValue(StartupManager.SharedDataKey key, object value)
	{
		values[key] = value != null ? value.ToString() : null;
	}

	/// <summary>
	/// Null for a value that was never set.
	/// </summary>
	public static string GetValue(StartupManager.SharedDataKey key)
	{
		string value;
		values.TryGetValue(key, out value);
		return value;
	}

	/// <summary>
	/// Writes every shared value to the log, as breadcrumbs for a later crash.
	/// </summary>
	public static void DumpValues()
	{
		foreach (StartupManager.SharedDataKey key in Enum.GetValues(typeof(StartupManager.SharedDataKey)))
		{
			Log.Info("{0} = {1}", key, GetValue(key));
		}
	}
}
