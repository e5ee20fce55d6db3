// Stand-in for the audio middleware (Master Audio): the playlist player. It keeps which playlist
// the game chose and whether it plays; no clip ever sounds, so there is no current clip and no
// song ends.
using System;
using UnityEngine;

public class PlaylistController
{
	public event Action<string> SongEnded;

	public MasterAudio.Playlist currentPlaylist;
	public bool isPlaying;

	public AudioClip CurrentPlaylistClip
	{
		get { return null; }
	}

	public void StopPlaylist(bool p_onlyFadeOut)
	{
		isPlaying = false;
	}

	internal void ChangePlaylist(MasterAudio.Playlist p_playlist, bool p_playFirstClip)
	{
		currentPlaylist = p_playlist;
		isPlaying = p_playFirstClip;
	}
}
