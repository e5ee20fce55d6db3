using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Entity models made ahead of a mission, so that a spawn doesn't stall on loading. A model asset
/// is loaded once through an InstanceProxy; CreateEntityModelInPool makes copies of it, set up as
/// entity models and put away inactive. CreateEntityModel gives an entity a pooled copy, or, when
/// pooling is off or none is left, loads one onto the entity itself.
/// </summary>
public class EntityPoolManager : Singleton<EntityPoolManager>
{
	public static bool usePooling = true;

	private Dictionary<string, InstanceProxy> proxies = new Dictionary<string, InstanceProxy>();
	private Dictionary<string, Stack<GameObject>> pooled = new Dictionary<string, Stack<GameObject>>();

	/// <summary>
	/// Where a model asset is, as CharacterSkin.GameModelPath names it.
	/// </summary>
	private static AssetId ModelPath(string modelAsset)
	{
		return string.Format("Assets/Asset Bundles/{0}_in_game_model.prefab", modelAsset);
	}

	public IEnumerator CreateEntityModelInPool(string modelAsset, int count)
	{
		InstanceProxy proxy;
		if (!proxies.TryGetValue(modelAsset, out proxy))
		{
			proxy = new GameObject(modelAsset).AddComponent<InstanceProxy>();
			proxy.transform.parent = transform;
			proxy.ChangeAsset(ModelPath(modelAsset));
			proxies[modelAsset] = proxy;
		}
		yield return StartCoroutine(proxy.WaitForLoad());

		Stack<GameObject> models;
		if (!pooled.TryGetValue(modelAsset, out models))
		{
			models = new Stack<GameObject>();
			pooled[modelAsset] = models;
		}
		for (int i = 0; i < count; i++)
		{
			GameObject model = proxy.Instantiate();
			if (model == null)
			{
				Log.Warning("EntityPoolManager: model {0} did not load", modelAsset);
				yield break;
			}
			IntentEntity.InitModel(model, modelAsset);
			IntentEntity.OnModelRecycled(model);
			model.SetActive(false);
			models.Push(model);
		}
	}

	/// <summary>
	/// Puts a model under the entity's object. Its IntentEntity, if it has one, hears of the model:
	/// EntityModelInstantiated for a pooled one, OnPrefabInstantiated for a loaded one.
	/// </summary>
	public void CreateEntityModel(GameObject entityObject, string modelAsset)
	{
		Stack<GameObject> models;
		if (usePooling && pooled.TryGetValue(modelAsset, out models) && models.Count > 0)
		{
			GameObject model = models.Pop();
			model.transform.parent = entityObject.transform;
			model.transform.localPosition = Vector3.zero;
			model.transform.localRotation = Quaternion.identity;
			model.SetActive(true);
			entityObject.SendMessage("EntityModelInstantiated", model, SendMessageOptions.DontRequireReceiver);
			return;
		}

		InstanceProxy proxy = entityObject.AddComponent<InstanceProxy>();
		proxy.ChangeAsset(ModelPath(modelAsset));
		StartCoroutine(InstantiateWhenLoaded(proxy));
	}

	private IEnumerator InstantiateWhenLoaded(InstanceProxy proxy)
	{
		yield return StartCoroutine(proxy.WaitForLoad());
		if (proxy != null)
		{
			proxy.Instantiate();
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

	public void DestroyPooledModelObjects()
	{
		foreach (Stack<GameObject> models in pooled.Values)
		{
			foreach (GameObject model in models)
			{
				Destroy(model);
			}
		}
		pooled.Clear();
	}
}
