/*
 * Keeps a shared map from long ids to names; OnLowMemory swaps in an empty map, dropping all
 * entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class MobageNameCache: Singleton<MobageNameCache> {
    public Dictionary<long, string> cache = new Dictionary<long, string>();

    /// <summary>
    /// Clears out the cache.
    /// </summary>
    public void OnLowMemory() {
        cache = new Dictionary<long, string>();
    }
}
