// Game server stand-in: the console program. Its settings are the ports (HTTP, lobby, game, game
// UDP), the data model's version, the minimum client version and the warm-up's seconds that the
// data model asks for, from the command line (--http-port 18080 ...) or else the environment
// (GAME_SERVER_HTTP_PORT ...); 0 takes a free port. It runs until it is stopped.
using System;

namespace GameServer
{
	public static class Program
	{
		private static string Setting(string[] args, string name, string defaultValue)
		{
			int i = Array.IndexOf(args, "--" + name);
			string value = i >= 0 && i + 1 < args.Length ? args[i + 1]
				: Environment.GetEnvironmentVariable("GAME_SERVER_" + name.ToUpperInvariant().Replace('-', '_'));
			return value ?? defaultValue;
		}

		private static int Setting(string[] args, string name, int defaultValue)
		{
			return int.Parse(Setting(args, name, defaultValue.ToString()));
		}

		public static void Main(string[] args)
		{
			Server server = new Server(Setting(args, "http-port", 18080), Setting(args, "lobby-port", 18081),
				Setting(args, "game-port", 18082), Setting(args, "data-model-version", 3), Setting(args, "minimum-client-version", "1.0.0"),
				Setting(args, "warmup-delay", 5));
			server.gameUdpPort = Setting(args, "game-udp-port", 18083);
			server.Start();
			Console.WriteLine("GameServer: started; the client's url-config: {0}, warehouse: {1}", server.UrlConfigUrl, server.WarehouseUrl);
			System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
		}
	}
}
