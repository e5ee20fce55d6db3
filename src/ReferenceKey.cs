using UnityEngine;

/// <summary>
/// A key carried by a UI object (a row's index, a skill or planet id), so that the handler of a tap
/// on it can tell which entry it was.
/// </summary>
public class ReferenceKey : MonoBehaviour
{
	public string key;
}
