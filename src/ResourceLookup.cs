/*
 * Serializable table pairing path strings with Unity object references.
 */
using System;
using UnityEngine;

public class ResourceLookup : MonoBehaviour
{
	[System.Serializable]
	public class Entry
	{
		public string path;
		public UnityEngine.Object reference = null;
	}

	public Entry[] table = null;
}
