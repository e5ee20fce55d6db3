using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The visual effects of skills and of the generic actions (hit, defeat, swap ...). Each effect
/// prefab is loaded once, by its partial path, through an InstanceProxy; a start takes a pooled
/// copy of it, or makes one, puts it on its host object and plays its SpecialEffect. When the
/// effect is done its copy goes back to the pool (or, with pooling off, is destroyed). The
/// effects playing on a host can be stopped before they start, stopped when persistent, or
/// detached so that they outlive the host.
/// </summary>
public class SpecialEffectManager : Singleton<SpecialEffectManager>
{
	public static bool useAssetBundles = true;
	public static bool usePooling = true;
	public static bool disableVisualEffectsForTesting = false;

	/// <summary>
	/// The sound groups that the loaded effects play, for the mission's sound pool.
	/// </summary>
	public List<string> soundGroupIds = new List<string>();

	private Dictionary<string, InstanceProxy> proxies = new Dictionary<string, InstanceProxy>();
	private Dictionary<InstanceProxy, Stack<SpecialEffect>> pooled = new Dictionary<InstanceProxy, Stack<SpecialEffect>>();
	private Dictionary<GameObject, List<SpecialEffect>> playing = new Dictionary<GameObject, List<SpecialEffect>>();

	private static AssetId EffectPath(string partialAssetPath)
	{
		return string.Format("Assets/Asset Bundles/VFX/{0}.prefab", partialAssetPath);
	}

	public InstanceProxy GetInstanceProxy(string partialAssetPath)
	{
		InstanceProxy proxy;
		proxies.TryGetValue(partialAssetPath, out proxy);
		return proxy;
	}

	/// <summary>
	/// Starts loading the effect and makes numPreloaded copies of it once loaded. Null when the
	/// path is empty or the effect is loaded already (GetInstanceProxy has it then).
	/// </summary>
	public InstanceProxy LoadEffectAssetWithPartialPath(string partialAssetPath, int numPreloaded)
	{
		if (string.IsNullOrEmpty(partialAssetPath) || proxies.ContainsKey(partialAssetPath))
		{
			return null;
		}
		InstanceProxy proxy = new GameObject(partialAssetPath).AddComponent<InstanceProxy>();
		proxy.transform.parent = transform;
		proxy.ChangeAsset(EffectPath(partialAssetPath));
		proxies[partialAssetPath] = proxy;
		pooled[proxy] = new Stack<SpecialEffect>();
		StartCoroutine(Preload(proxy, numPreloaded));
		return proxy;
	}

	private IEnumerator Preload(InstanceProxy proxy, int count)
	{
		yield return StartCoroutine(proxy.WaitForLoad());
		for (int i = 0; i < count && proxy != null; i++)
		{
			SpecialEffect effect = Make(proxy);
			if (effect == null)
			{
				yield break;
			}
			Recycle(proxy, effect);
		}
	}

	private SpecialEffect Make(InstanceProxy proxy)
	{
		GameObject copy = proxy.Instantiate();
		if (copy == null)
		{
			return null;
		}
		SpecialEffect effect = copy.GetComponent<SpecialEffect>();
		if (effect == null)
		{
			Log.Warning("SpecialEffectManager: {0} holds no special effect", proxy.name);
			Destroy(copy);
			return null;
		}
		foreach (SpecialEffectItemSound sound in copy.GetComponentsInChildren<SpecialEffectItemSound>(true))
		{
			if (!string.IsNullOrEmpty(sound.soundGroupIdentifier) && !soundGroupIds.Contains(sound.soundGroupIdentifier))
			{
				soundGroupIds.Add(sound.soundGroupIdentifier);
			}
		}
		return effect;
	}

	private void Recycle(InstanceProxy proxy, SpecialEffect effect)
	{
		Stack<SpecialEffect> pool;
		if (!usePooling || proxy == null || !pooled.TryGetValue(proxy, out pool))
		{
			Destroy(effect.gameObject);
			return;
		}
		effect.Reset();
		effect.CollectSubItems();
		effect.transform.parent = proxy.transform;
		effect.gameObject.SetActive(false);
		pool.Push(effect);
	}

	private SpecialEffect Play(GameObject host, InstanceProxy proxy, string partialAssetPath, bool isLocalPlayer, bool isPersistent, Vector3 facingDirection)
	{
		if (host == null || proxy == null)
		{
			return null;
		}
		Stack<SpecialEffect> pool;
		pooled.TryGetValue(proxy, out pool);
		SpecialEffect effect = pool != null && pool.Count > 0 ? pool.Pop() : Make(proxy);
		if (effect == null)
		{
			return null;
		}

		effect.transform.parent = host.transform;
		effect.gameObject.SetActive(true);
		List<SpecialEffect> effects;
		if (!playing.TryGetValue(host, out effects))
		{
			effects = new List<SpecialEffect>();
			playing[host] = effects;
		}
		effects.Add(effect);
		effect.SpecialEffectDone += delegate(SpecialEffect done) {
			effects.Remove(done);
			Recycle(proxy, done);
		};
		effect.Play(partialAssetPath, host, isLocalPlayer, isPersistent, facingDirection);
		return effect;
	}

	private SpecialEffect PlayByPath(GameObject host, string partialAssetPath, bool isLocalPlayer, bool isPersistent, Vector3 facingDirection)
	{
		InstanceProxy proxy = GetInstanceProxy(partialAssetPath);
		if (proxy == null)
		{
			LoadEffectAssetWithPartialPath(partialAssetPath, 0);
			proxy = GetInstanceProxy(partialAssetPath);
		}
		return Play(host, proxy, partialAssetPath, isLocalPlayer, isPersistent, facingDirection);
	}

	public SpecialEffect StartSpecialEffectWithAssetPath(GameObject host, string partialAssetPath, bool isLocalPlayer, bool isPersistent = false, Vector3 facingDirection = default(Vector3))
	{
		return PlayByPath(host, partialAssetPath, isLocalPlayer, isPersistent, facingDirection);
	}

	public SpecialEffect StartPersistentEffectWithAssetPath(GameObject host, string partialAssetPath, bool isLocalPlayer, float duration = float.PositiveInfinity)
	{
		SpecialEffect effect = PlayByPath(host, partialAssetPath, isLocalPlayer, true, Vector3.zero);
		if (effect != null && duration < float.PositiveInfinity)
		{
			effect.SetPersistentEffectDuration(duration);
		}
		return effect;
	}

	/// <summary>
	/// Plays the effect under the container at a local position, facing the given way.
	/// </summary>
	public SpecialEffect StartSpecialEffectAtPosition(GameObject container, string partialAssetPath, Vector3 position, Vector3 facingDirection)
	{
		SpecialEffect effect = PlayByPath(container, partialAssetPath, false, false, facingDirection);
		if (effect != null)
		{
			effect.transform.localPosition = position;
		}
		return effect;
	}

	public bool HasGenericSpecialEffect(IntentEntity entity, string actionId)
	{
		return GenericVfxManager.Instance.GetVfxForAction(entity.suitId, actionId) != null;
	}

	public SpecialEffect StartGenericSpecialEffect(IntentEntity entity, string actionId, bool isPersistent)
	{
		InstanceProxy proxy = GenericVfxManager.Instance.GetVfxForAction(entity.suitId, actionId);
		return Play(entity.modelObject, proxy, proxy == null ? null : proxy.name, entity.isLocalPlayer, isPersistent, Vector3.zero);
	}

	public void StartSpawnInSpecialEffect(CharacterEntity character)
	{
		if (HasGenericSpecialEffect(character, GenericVfxManager.SwapInAction))
		{
			StartGenericSpecialEffect(character, GenericVfxManager.SwapInAction, false);
		}
	}

	private SpecialEffect[] PlayingOn(GameObject host)
	{
		List<SpecialEffect> effects;
		if (host == null || !playing.TryGetValue(host, out effects))
		{
			return new SpecialEffect[0];
		}
		return effects.ToArray();
	}

	public void StopPendingSpecialEffects(GameObject host)
	{
		foreach (SpecialEffect effect in PlayingOn(host))
		{
			effect.StopPendingEffect();
		}
	}

	public void StopPersistentEffects(GameObject host)
	{
		foreach (SpecialEffect effect in PlayingOn(host))
		{
			effect.StopPersistentEffect();
		}
	}

	/// <summary>
	/// The host's effects play on beside it, and no longer count as its own.
	/// </summary>
	public void DetachSpecialEffect(GameObject host)
	{
		foreach (SpecialEffect effect in PlayingOn(host))
		{
			effect.DetachFromHost();
		}
		if (host != null)
		{
			playing.Remove(host);
		}
	}

	public void DestroyInstanceProxies()
	{
		foreach (InstanceProxy proxy in proxies.Values)
		{
			if (proxy != null)
			{
				Destroy(proxy.gameObject);
			}
		}
		proxies.Clear();
	}

	public void DestroyPooledEffects()
	{
		foreach (Stack<SpecialEffect> pool in pooled.Values)
		{
			foreach (SpecialEffect effect in pool)
			{
				if (effect != null)
				{
					Destroy(effect.gameObject);
				}
			}
		}
		pooled.Clear();
	}
}
