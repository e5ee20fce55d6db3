/*
 * Holds a song id for the scene and passes it to AudioManager, playing it on Start when
 * playImmediately is set. PreloadMusic and PlayMusic make the same checks, in order: music
 * disabled in AppConfig, an empty songId, the component not enabled. Either method logs and
 * returns at the first check that fails.
 */
using UnityEngine;

public class MusicSelector : PerSceneSingleton<MusicSelector> {
	public string songId;
	public bool playImmediately = true;
	
	
	// Use this for initialization
	void Start () {
		if (playImmediately) {
			PlayMusic();
		}
	}
	
	public void PreloadMusic() {
        if (AppConfig.disableMusic) {
            Log.Debug("Won't play music '{0}': DISABLED via debug flag", songId);
            return;
        }

        if(string.IsNullOrEmpty(songId))
        {
            Log.Warning("{0} songId is not specified", name);
            return;
        }
		if( !this.isEnabled ) 
		{
			Log.Debug("{0} {1} disabled", this.GetType().Name, name);
			return;
		}
		AudioManager.Instance.InitializeMusic(songId);
	}
	
    public void PlayMusic() {
        if (AppConfig.disableMusic) {
            Log.Debug("Won't play music '{0}': DISABLED via debug flag", songId);
            return;
        }

        if(string.IsNullOrEmpty(songId))
        {
            Log.Warning("{0} songId is not specified", name);
            return;
        }
		if( !this.isEnabled ) 
		{
			Log.Debug("{0} {1} disabled", this.GetType().Name, name);
			return;
		}
		// PlayMusic also returns when no AudioManager instance exists.
		if( AudioManager.Instance == null ) 
		{
			Log.Debug("{0} audio manager not available", this.GetType().Name);
			return;
		}
        AudioManager.Instance.PlayMusic(songId);
    }
}
