/*
 * Hides a player-died panel on start, shows it and starts its child animation forwards when the
 * player dies, and on quit runs that clip backwards in a coroutine, hiding the panel once it
 * stops.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Adds some animation calls for a scene.
/// </summary>
public class ComicPanelTestController : SceneControllerBase {
	public GameObject PlayerDiedRoot;
	
	public void Start () {
		PlayerDiedRoot.SetActive(false);
	}
	
	public void OnPlayerDied () {
		PlayerDiedRoot.SetActive(true);
		
		Animation anim = PlayerDiedRoot.GetComponentInChildren<Animation>();
		if (anim != null && anim.clip != null) {
			anim.PlayClipForwards(anim.clip);
		}
	}
	
	public void OnPlayerDied_Quit () {
		StartCoroutine(OnPlayerDied_Revive());
	}
	
	public IEnumerator OnPlayerDied_Revive () {
		Animation anim = PlayerDiedRoot.GetComponentInChildren<Animation>();
		if (anim != null && anim.clip != null) {
			anim.PlayClipBackwards(anim.clip);
			// Checks once per frame until the reversed clip finishes; the panel is hidden only
			// when an Animation with a clip was found.
			while (anim.isPlaying) {
				yield return 0;
			}
			PlayerDiedRoot.SetActive(false);
		}
	}
}
