using System;
using System.Diagnostics;

/// <summary>
/// The game's log: Debug, Info, Warning and Error, each with String.Format arguments (a message
/// given without arguments is written as it is). Lines go to the engine's console, and every
/// message goes to MessageCallbacks with the fields that AppConfig's log formats name:
/// {0} message, {1} stack trace (errors only), {2} frame, {3} time, {4} level, {5} tag.
/// </summary>
public static class Log
{
	public enum Level
	{
		Debug,
		Info,
		Warning,
		Error,
	}

	public static event Action<Level, object[]> MessageCallbacks;

	static bool setUp = false;

	/// <summary>
	/// Attaches the log to the runtime, so that an exception no code catches (on any thread) is
	/// logged as an error before the process goes.
	/// </summary>
	public static void Setup()
	{
		if (setUp)
		{
			return;
		}
		setUp = true;
		AppDomain.CurrentDomain.UnhandledException += delegate(object sender, UnhandledExceptionEventArgs e)
		{
			Error("Unhandled exception: {0}", e.ExceptionObject);
		};
	}

	public static void Debug(string format, params object[] args) { Write(Level.Debug, string.Empty, format, args); }
	public static void Debug<T>(string format, params object[] args) { Write(Level.Debug, typeof(T).Name, format, args); }
	public static void Info(string format, params object[] args) { Write(Level.Info, string.Empty, format, args); }
	public static void Warning(string format, params object[] args) { Write(Level.Warning, string.Empty, format, args); }
	public static void Error(string format, params object[] args) { Write(Level.Error, string.Empty, format, args); }

	static void Write(Level level, string tag, string format, object[] args)
	{
		string message = (args != null && args.Length > 0) ? string.Format(format, args) : format;
		string stack = level == Level.Error ? new StackTrace(2, true).ToString() : string.Empty;
		string line = string.IsNullOrEmpty(tag) ? string.Format("[{0}] {1}", level, message) : string.Format("[{0}] [{1}] {2}", level, tag, message);

		switch (level)
		{
			case Level.Error:
				UnityEngine.Debug.LogError(line);
				break;
			case Level.Warning:
				UnityEngine.Debug.LogWarning(line);
				break;
			default:
				UnityEngine.Debug.Log(line);
				break;
		}

		Action<Level, object[]> callbacks = MessageCallbacks;
		if (callbacks != null)
		{
			callbacks(level, new object[] { message, stack, UnityEngine.Time.frameCount, DateTime.Now.ToString("HH:mm:ss.fff"), level, tag });
		}
	}
}
