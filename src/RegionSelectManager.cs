using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picks the server to play on: each region URL of the environment is fetched at once, and the
/// host of the first to answer becomes bestServer. When no region answers, the environment's own
/// url is used.
/// </summary>
public class RegionSelectManager : Singleton<RegionSelectManager>
{
	public static float pingTimeout = 5f;

	public string bestServer { get; private set; }

	public IEnumerator FindBestServer()
	{
		AppConfig.ServerEnvironment environment = AppConfig.serverEnvironment;
		bestServer = environment.Url;

		List<WWW> pings = new List<WWW>();
		foreach (string url in environment.RegionUrls)
		{
			pings.Add(new WWW(url));
		}

		float start = Time.realtimeSinceStartup;
		while (pings.Count > 0 && Time.realtimeSinceStartup - start < pingTimeout)
		{
			foreach (WWW ping in pings.ToArray())
			{
				if (!ping.isDone)
				{
					continue;
				}
				if (ping.error == null)
				{
					bestServer = new Uri(ping.url).Host;
					Log.Debug("RegionSelectManager: {0} answered first, after {1:0.000}s", ping.url, Time.realtimeSinceStartup - start);
					yield break;
				}
				Log.Warning("RegionSelectManager: {0} failed: {1}", ping.url, ping.error);
				pings.Remove(ping);
			}
			yield return null;
		}

		Log.Warning("RegionSelectManager: no region answered, using {0}", bestServer);
	}
}
