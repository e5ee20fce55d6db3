// Stand-in for the audio middleware (Master Audio): a creator that adds its sound groups (its
// children, one per group) and its playlists to Master Audio when it awakes, and removes them again.
using System.Collections.Generic;
using UnityEngine;

public class DynamicSoundGroupCreator : MonoBehaviour
{
	public bool removeGroupsOnSceneChange = true;
	public List<MasterAudio.Playlist> musicPlaylists = new List<MasterAudio.Playlist>();

	readonly List<string> createdGroups = new List<string>();
	bool created;

	void Awake()
	{
		CreateItems();
	}

	public void CreateItems()
	{
		if (created) {
			return;
		}
		created = true;
		foreach (Transform child in transform) {
			createdGroups.Add(child.name);
		}
		MasterAudio.AddItems(createdGroups, musicPlaylists);
	}

	public void RemoveItems()
	{
		if (!created) {
			return;
		}
		created = false;
		MasterAudio.RemoveItems(createdGroups, musicPlaylists);
		createdGroups.Clear();
	}

	void OnDestroy()
	{
		if (removeGroupsOnSceneChange) {
			RemoveItems();
		}
	}
}
