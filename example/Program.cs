// The start: does the engine's part of the game's first scene and no more. It points the game at
// the url-config given as its first argument (and at the warehouse beside it), makes the first
// GameObject with StartupManager as the first scene holds it, and runs the engine's frame loop
// until SessionManager's initialization has completed or the time limit (second argument, in
// seconds) passes. The game's log goes to the console.
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		if (args.Length > 0)
		{
			AppConfig.urlConfigUrl = args[0];
			AppConfig.warehouseServer = new Uri(new Uri(args[0]), "warehouse/build_").ToString();
		}
		float limit = args.Length > 1 ? float.Parse(args[1]) : 60f;

		new GameObject("StartupManager").AddComponent<StartupManager>();
		bool started = false;
		Singleton<StartupManager>.Instance.Callback(() => started = true);
		EngineLoop.RunUntil(() => started, limit);

		SessionManager session = Singleton<SessionManager>.FindInstance();
		if (!started || session == null || session.UserProfile == null || session.DataModel == null)
		{
			Console.WriteLine("Example: the boot did not complete within {0} s", limit);
			return 1;
		}
		Console.WriteLine("Example: boot complete, player {0}, data model version {1}", session.UserProfile.PlayerId, session.DataModel.Version);
		return 0;
	}
}
