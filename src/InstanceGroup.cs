/*
 * Registry of MonoBehaviours keyed by Unity instance id. Add skips null and keys already present,
 * so the first object stored under an id stays. GetInstance and Remove return null for unknown
 * ids, and GetAll returns a fresh list of the values.
 */
using System.Collections.Generic;
using UnityEngine;

public class InstanceGroup<T> where T : MonoBehaviour
{
	private readonly Dictionary<int, T> _instances = new Dictionary<int, T>();

	public T GetInstance(int unityId)
	{
		T instance;
		_instances.TryGetValue(unityId, out instance);
		return instance;
	}

	public List<T> GetAll()
	{
		List<T> result = new List<T>();
		foreach (KeyValuePair<int, T> kv in _instances)
		{
			result.Add(kv.Value);
		}
		return result;
	}

	public bool Contains(int unityId)
	{
		return _instances.ContainsKey(unityId);
	}

	public void Add(T instance)
	{
		if (instance == null)
		{
			return;
		}
		int key = instance.GetInstanceID();
		if (_instances.ContainsKey(key))
		{
			return;
		}
		_instances[key] = instance;
	}

	public T Remove(int unityId)
	{
		T instance;
		if (_instances.TryGetValue(unityId, out instance))
		{
			_instances.Remove(unityId);
		}
		return instance;
	}

	public void Clear()
	{
		_instances.Clear();
	}
}
