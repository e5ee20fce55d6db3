// Stand-in for the audio middleware (Master Audio): the playlist player. No clip ever sounds, so
// there is no current clip and no song ends.
using System;
using UnityEngine;

public class PlaylistController
{
	public event Action<string> SongEnded;

	public AudioClip CurrentPlaylistClip
	{
		get { return null; }
	}

	public void StopPlaylist(bool p_onlyFadeOut)
	{
	}
}
