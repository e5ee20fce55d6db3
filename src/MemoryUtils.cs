using UnityEngine;

/// <summary>
/// Memory warnings: SendLowMemoryMessage has every object in the scene drop what it can load again
/// (its OnLowMemory, where it has one).
/// </summary>
public class MemoryUtils : Singleton<MemoryUtils>
{
	public static void SendLowMemoryMessage()
	{
		foreach (GameObject go in FindObjectsOfType<GameObject>())
		{
			go.SendMessage("OnLowMemory", SendMessageOptions.DontRequireReceiver);
		}
	}
}
