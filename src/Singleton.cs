using UnityEngine;

/// <summary>
/// One instance per game, kept across scenes. Instance finds the one that exists or makes it on a
/// GameObject of its own; FindInstance only finds, and gives null when there is none.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance;

	public static T Instance
	{
		get
		{
			T found = FindInstance();
			if (found == null)
			{
				// Awake runs inside AddComponent; a lookup made from it finds the new component.
				found = new GameObject(typeof(T).Name).AddComponent<T>();
				Keep(found);
			}
			return found;
		}
	}

	public static void Instantiate()
	{
		T made = Instance;
	}

	public static T FindInstance()
	{
		// A destroyed instance compares equal to null, so it is looked up again.
		if (instance == null)
		{
			T found = FindObjectOfType(typeof(T)) as T;
			if (found != null)
			{
				Keep(found);
			}
		}
		return instance;
	}

	static void Keep(T found)
	{
		instance = found;
		DontDestroyOnLoad(found.gameObject);
	}
}
