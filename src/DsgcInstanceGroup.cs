/*
 * Keeps DynamicSoundGroupCreator objects keyed by Unity instance id, and Add ignores null and
 * already-present entries. GetInstance and Remove return null for an unknown id instead of
 * throwing. GetAll copies the values into a new list, so callers can change the group while
 * iterating it.
 */
using System.Collections.Generic;

public class DsgcInstanceGroup
{
	private readonly Dictionary<int, DynamicSoundGroupCreator> _instances = new Dictionary<int, DynamicSoundGroupCreator>();

	public DynamicSoundGroupCreator GetInstance(int unityId)
	{
		DynamicSoundGroupCreator instance;
		_instances.TryGetValue(unityId, out instance);
		return instance;
	}

	public List<DynamicSoundGroupCreator> GetAll()
	{
		List<DynamicSoundGroupCreator> result = new List<DynamicSoundGroupCreator>();
		foreach (KeyValuePair<int, DynamicSoundGroupCreator> kv in _instances)
		{
			result.Add(kv.Value);
		}
		return result;
	}

	public bool Contains(int unityId)
	{
		return _instances.ContainsKey(unityId);
	}

	public void Add(DynamicSoundGroupCreator instance)
	{
		if (instance == null)
		{
			return;
		}
		// The key is the object's GetInstanceID, so lookups and removals must use that same id.
		int key = instance.GetInstanceID();
		if (_instances.ContainsKey(key))
		{
			return;
		}
		_instances[key] = instance;
	}

	public DynamicSoundGroupCreator Remove(int unityId)
	{
		DynamicSoundGroupCreator instance;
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
