/*
 * Each proxy loads one lightmap texture for its mapIndex. ApplyLightmaps collects the textures
 * from every proxy on an object, appends them after the lightmaps already active, and shifts that
 * object's lightmapped renderers by the previous count.
 */
using UnityEngine;
using System.Collections.Generic;

public class LightmapProxy : BaseProxy<Texture2D>
{
	public Texture2D content;
	public int mapIndex = -1;

	protected override void ProcessAsset(Texture2D t, bool wasImmediate)
	{
		Log.Info("LightmapProxy was given texture for index " + mapIndex);
		content = t;
	}

	public static void ApplyLightmaps(GameObject owner)
	{
		var trueMaps = new List<Texture2D>();

		var proxies = owner.GetComponents<LightmapProxy>();
		foreach (var proxy in proxies) {
			if (proxy.content == null) continue;
			if (proxy.mapIndex < 0) continue;
			while (trueMaps.Count<=proxy.mapIndex) trueMaps.Add(null);
			trueMaps[proxy.mapIndex] = proxy.content;
			// Content is cleared so that a later call does not append the same map again.
			proxy.content = null;
		}

		Log.Info("LightmapProxy.ApplyLightmaps found " + trueMaps.Count + " maps, there are currently " + LightmapSettings.lightmaps.Length + " already active.");

		if (trueMaps.Count <= 0) return;

		int nPrevMaps = LightmapSettings.lightmaps.Length;
		var newMaps = new LightmapData[nPrevMaps + trueMaps.Count];
		for (int i=0; i<nPrevMaps; i++) {
			newMaps[i] = LightmapSettings.lightmaps[i];
		}
		for (int i=0; i<trueMaps.Count; i++) {
			newMaps[nPrevMaps + i] = new LightmapData() { lightmapFar = trueMaps[i] };
		}

		LightmapSettings.lightmaps = newMaps;

		foreach (var renderer in owner.GetComponentsInChildren<Renderer>(true)) {
			if (renderer.lightmapIndex > -1) {
				// For example, with 3 maps already active, a renderer at index 1 moves to index 4.
				renderer.lightmapIndex += nPrevMaps;
			}
		}
	}

	protected override void ClearAsset()
	{
		content = null;
	}
}
