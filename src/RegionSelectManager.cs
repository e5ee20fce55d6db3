using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// Picks the server to play on: each region of the environment is a server host, as the debug
/// panel reads it; a connection is opened to each one's lobby port at once, and the first host to
/// answer becomes bestServer. When no region answers, the environment's own url is used.
/// </summary>
public class RegionSelectManager : Singleton<RegionSelectManager>
{
	public static float pingTimeout = 5f;

	public string bestServer { get; private set; }

	public IEnumerator FindBestServer()
	{
		AppConfig.ServerEnvironment environment = AppConfig.serverEnvironment;
		bestServer = environment.Url;

		Dictionary<Task, string> pings = new Dictionary<Task, string>();
		foreach (string host in environment.RegionUrls)
		{
			Socket socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
			Task ping = socket.ConnectAsync(host, environment.LobbyPort);
			ping.ContinueWith(done => socket.Close());
			pings[ping] = host;
		}

		float start = Time.realtimeSinceStartup;
		while (pings.Count > 0 && Time.realtimeSinceStartup - start < pingTimeout)
		{
			foreach (Task ping in new List<Task>(pings.Keys))
			{
				if (!ping.IsCompleted)
				{
					continue;
				}
				if (!ping.IsFaulted)
				{
					bestServer = pings[ping];
					Log.Debug("RegionSelectManager: {0} answered first, after {1:0.000}s", bestServer, Time.realtimeSinceStartup - start);
					yield break;
				}
				Log.Warning("RegionSelectManager: {0} failed: {1}", pings[ping], ping.Exception.GetBaseException().Message);
				pings.Remove(ping);
			}
			yield return null;
		}

		Log.Warning("RegionSelectManager: no region answered, using {0}", bestServer);
	}
}
