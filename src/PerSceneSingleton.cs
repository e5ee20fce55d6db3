using UnityEngine;

/// <summary>
/// One instance per scene: Instance finds the one in the scene or makes it, and it goes with the
/// scene; FindInstance only finds, and gives null when the scene has none.
/// </summary>
public class PerSceneSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance;

	public static T Instance
	{
		get
		{
			T found = FindInstance();
			if (found == null)
			{
				found = new GameObject(typeof(T).Name).AddComponent<T>();
				instance = found;
			}
			return found;
		}
	}

	public static T FindInstance()
	{
		// A destroyed instance (its scene was left) compares equal to null, so it is looked up again.
		if (instance == null)
		{
			instance = FindObjectOfType(typeof(T)) as T;
		}
		return instance;
	}

	public bool isEnabled
	{
		get { return enabled && gameObject.activeInHierarchy; }
	}
}
