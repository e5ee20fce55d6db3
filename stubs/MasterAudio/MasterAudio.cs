// Stand-in for the audio middleware (Master Audio): plays nothing; keeps the sound groups and
// playlists that sound group creators add, and the volumes and playlist state that the game sets.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MasterAudio : MonoBehaviour
{
	[System.Serializable]
	public class Playlist
	{
		public string playlistName;
	}

	static readonly List<string> soundGroups = new List<string>();
	static readonly List<Playlist> playlists = new List<Playlist>();
	static PlaylistController playlistController;

	public static float MasterVolumeLevel { get; set; }

	public static float PlaylistMasterVolume { get; set; }

	/// <summary>The scene's Master Audio object, null when it has none.</summary>
	public static MasterAudio Instance
	{
		get { return FindObjectOfType<MasterAudio>(); }
	}

	public static PlaylistController OnlyPlaylistController
	{
		get {
			if (playlistController == null) {
				playlistController = new PlaylistController();
			}
			return playlistController;
		}
	}

	public static bool SoundGroupExists(string p_soundGroupName)
	{
		return soundGroups.Contains(p_soundGroupName);
	}

	public static Playlist GrabPlaylist(string p_playlistName, bool p_logErrorIfNotFound)
	{
		Playlist playlist = playlists.Find(p => p.playlistName == p_playlistName);
		if (playlist == null && p_logErrorIfNotFound) {
			Debug.LogError("MasterAudio: no playlist named " + p_playlistName);
		}
		return playlist;
	}

	public static void ChangePlaylistByName(string p_playlistName, bool p_playFirstClip)
	{
		Playlist playlist = GrabPlaylist(p_playlistName, true);
		if (playlist != null) {
			OnlyPlaylistController.ChangePlaylist(playlist, p_playFirstClip);
		}
	}

	public static void PlaySoundAndForget(string p_soundGroupName)
	{
	}

	public static void PlaySound3DAndForget(string p_soundGroupName, Transform p_sourceTrans)
	{
	}

	/// <summary>Nothing plays, so it is finished at once.</summary>
	public static IEnumerator PlaySoundAndWaitUntilFinished(string p_soundGroupName)
	{
		yield break;
	}

	public static void StopSoundGroupOfTransform(Transform p_sourceTrans, string p_soundGroupName)
	{
	}

	public static void StopAllSoundsOfTransform(Transform p_sourceTrans)
	{
	}

	internal static void AddItems(List<string> p_soundGroups, List<Playlist> p_playlists)
	{
		soundGroups.AddRange(p_soundGroups);
		playlists.AddRange(p_playlists);
	}

	internal static void RemoveItems(List<string> p_soundGroups, List<Playlist> p_playlists)
	{
		p_soundGroups.ForEach(g => soundGroups.Remove(g));
		p_playlists.ForEach(p => playlists.Remove(p));
	}
}
