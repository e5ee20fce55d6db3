// Game server stand-in: the game's lobby and game servers on 127.0.0.1, and the web server of the
// files that the client downloads: url-config.json (the environment's lobby and game ports and
// game UDP port and region URLs, all pointing here), the data model and the strings of its
// version, and the warehouse of that version. Each port is a setting; 0 takes a free one.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using TaltaDor.Matchmaking;

namespace GameServer
{
	public class Server
	{
		public const string host = "127.0.0.1";

		public int httpPort { get; private set; }
		public int lobbyPort { get; private set; }
		public int gamePort { get; private set; }
		// Set before Start; 0 (the default) takes a free port.
		public int gameUdpPort { get; set; }
		public readonly Content content;
		public readonly LobbyPort lobby;
		public readonly GamePort game;

		// The matches that the lobby made, by game id, until their players join on the game port.
		public readonly Dictionary<long, MatchResult> matches = new Dictionary<long, MatchResult>();

		private HttpListener http;
		private TcpListener lobbyListener;
		private TcpListener gameListener;
		private UdpPort udp;
		private volatile bool stopping;

		public Server(int httpPort, int lobbyPort, int gamePort, int dataModelVersion, string minimumClientVersion, int warmupDelay)
		{
			this.httpPort = httpPort;
			this.lobbyPort = lobbyPort;
			this.gamePort = gamePort;
			content = new Content(dataModelVersion, minimumClientVersion, warmupDelay);
			lobby = new LobbyPort(this);
			game = new GamePort(this);
		}

		public string UrlConfigUrl { get { return string.Format("http://{0}:{1}/url-config.json", host, httpPort); } }
		public string WarehouseUrl { get { return string.Format("http://{0}:{1}/warehouse/build_", host, httpPort); } }
		public string DataModelUrl { get { return string.Format("http://{0}:{1}/data/{2}/data_model.bin", host, httpPort, content.version); } }

		public static void Log(string format, params object[] args)
		{
			Console.WriteLine("GameServer: " + format, args);
		}

		public void Start()
		{
			// The message ids are looked up on the connections' threads; the registry is made here.
			Singleton<MessageRegistry>.Instantiate();

			lobbyListener = Listen(lobbyPort);
			lobbyPort = ((IPEndPoint)lobbyListener.LocalEndpoint).Port;
			gameListener = Listen(gamePort);
			gamePort = ((IPEndPoint)gameListener.LocalEndpoint).Port;
			udp = new UdpPort(game, gameUdpPort);
			gameUdpPort = udp.Port;
			if (httpPort == 0)
			{
				TcpListener free = Listen(0);
				httpPort = ((IPEndPoint)free.LocalEndpoint).Port;
				free.Stop();
			}
			http = new HttpListener();
			http.Prefixes.Add(string.Format("http://{0}:{1}/", host, httpPort));
			http.Start();

			Run(() => Accept(lobbyListener, lobby.Serve), "lobby");
			Run(() => Accept(gameListener, game.Serve), "game");
			Run(udp.Serve, "udp");
			Run(ServeHttp, "http");
			Log("url-config {0}, lobby port {1}, game port {2}, game UDP port {3}, data model version {4}", UrlConfigUrl, lobbyPort, gamePort, gameUdpPort, content.version);
		}

		public void Stop()
		{
			stopping = true;
			lobbyListener.Stop();
			gameListener.Stop();
			udp.Close();
			http.Close();
			lobby.CloseAll();
			game.CloseAll();
		}

		private static TcpListener Listen(int port)
		{
			TcpListener listener = new TcpListener(IPAddress.Parse(host), port);
			listener.Start();
			return listener;
		}

		private static void Run(ThreadStart work, string name)
		{
			new Thread(work) { IsBackground = true, Name = "GameServer " + name }.Start();
		}

		private void Accept(TcpListener listener, Action<Connection> serve)
		{
			while (!stopping)
			{
				Socket socket;
				try
				{
					socket = listener.AcceptSocket();
				}
				catch (SocketException)
				{
					return;
				}
				Connection connection = new Connection(socket);
				Run(() => serve(connection), "connection");
			}
		}

		private void ServeHttp()
		{
			while (!stopping)
			{
				HttpListenerContext context;
				try
				{
					context = http.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
				byte[] body = Find(path);
				Log("GET {0}: {1}", path, body == null ? "404" : body.Length + " bytes");
				// The client may go, or Stop close the listener, while the answer is written.
				try
				{
					context.Response.StatusCode = body == null ? 404 : 200;
					if (body != null)
					{
						context.Response.OutputStream.Write(body, 0, body.Length);
					}
					context.Response.Close();
				}
				catch (Exception e)
				{
					Log("GET {0}: not sent: {1}", path, e.Message);
				}
			}
		}

		private byte[] Find(string path)
		{
			string dataFolder = "data/" + content.version + "/";
			string warehouseFolder = "warehouse/build_" + content.version + "/";
			byte[] file;
			if (path == "/url-config.json")
			{
				return System.Text.Encoding.UTF8.GetBytes(UrlConfig());
			}
			if (path == "/" + dataFolder + "data_model.bin")
			{
				return content.dataModelFile;
			}
			if (path.StartsWith("/" + dataFolder + "L_") && path.EndsWith(".bin"))
			{
				return content.stringsFile;
			}
			if (path == "/" + warehouseFolder + AppConfig.specName)
			{
				return content.WarehouseIndex();
			}
			if (path.StartsWith("/" + warehouseFolder) && content.warehouse.TryGetValue(path.Substring(warehouseFolder.Length + 1), out file))
			{
				return file;
			}
			return null;
		}

		/// <summary>
		/// One server config for every client version, with the spec's environment.
		/// </summary>
		private string UrlConfig()
		{
			return "[ { \"version\": \"0.0.0\", \"url-config\": { \"" + AppConfig.specName + "\": { "
				+ "\"url\": \"" + host + "\", \"lobbyPort\": " + lobbyPort + ", \"gamePort\": " + gamePort
				+ ", \"gameUdpPort\": " + gameUdpPort + ", \"regionUrls\": [ \"" + host + "\" ] } } } ]";
		}
	}
}
