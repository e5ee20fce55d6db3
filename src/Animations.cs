/*
 * Plays a clip on a Unity Animation component from a coroutine and exposes its progress as a
 * three-step state that callers can wait on. A static Play or Crossfade call creates a handler,
 * starts the playback coroutine on the owner MonoBehaviour and returns the handler at once. The
 * coroutine sets Playing, then Continue after an optional delay, then Done once a non-looping clip
 * stops. Callers yield on WaitForContinue or WaitForCompletion.
 */
using UnityEngine;
using System.Collections;


public class AnimPlaybackState
{
	public enum State {
		Playing,
		Continue,
		Done,
	}

	public State state;
	
	protected AnimPlaybackState ()
	{
		// A new handler starts as Done. StartCoroutine runs PlayClip up to its first yield, so the
		// state is already Playing by the time Play returns.
		state = State.Done;
	}

	public IEnumerator WaitForContinue ()
	{
		// This relies on the enum order Playing < Continue < Done, so a finished clip also ends
		// this wait.
		while (state < State.Continue) {
			yield return 0;
		}
	}

	public IEnumerator WaitForCompletion ()
	{
		while (state < State.Done) {
			yield return 0;
		}
	}
}


public class AnimPlaybackHandler : AnimPlaybackState
{
	public static AnimPlaybackState Play (MonoBehaviour owner, Animation manager, string clipName, float continueDelay = -1)
	{
		AnimPlaybackHandler ret = new AnimPlaybackHandler();
		owner.StartCoroutine(ret.PlayClip(manager, clipName, continueDelay));
		return ret;
	}

	public static AnimPlaybackState Play (MonoBehaviour owner, Animation manager, AnimationClip clip, float continueDelay = -1)
	{
		// AddClip registers the clip under its own name, which lets the string overload find it.
		manager.AddClip(clip);
		return Play(owner, manager, clip.name, continueDelay);
	}

	public static AnimPlaybackState Crossfade (MonoBehaviour owner, Animation manager, string clipName, float continueDelay = -1)
	{
		var ret = new AnimPlaybackHandler();
		owner.StartCoroutine(ret.CrossfadeClip(manager, clipName, continueDelay));
		return ret;
	}

	public static AnimPlaybackState Crossfade (MonoBehaviour owner, Animation manager, AnimationClip clip, float continueDelay = -1)
	{
		manager.AddClip(clip);
		return Crossfade(owner, manager, clip.name, continueDelay);
	}

	public IEnumerator PlayClip (Animation manager, string clipName, float continueDelay = -1)
	{
		return PlayClip(manager, clipName, continueDelay, false);
	}

	public IEnumerator CrossfadeClip (Animation manager, string clipName, float continueDelay = -1)
	{
		return PlayClip(manager, clipName, continueDelay, true);
	}

	private IEnumerator PlayClip (Animation manager, string clipName, float continueDelay, bool crossFade)
	{
		if (AppConfig.logAnimPlaybackState) {
			Log.Debug("PlayClip({0})", clipName);
		}

		state = State.Playing;

		if (manager.GetClip(clipName) != null) {
			if (crossFade) {
				manager.CrossFade(clipName);
			} else {
				manager.Play(clipName);
			}
		} else {
			// A missing clip is only warned about, and the waits below still run against whatever
			// the manager is playing.
			Log.Warning("Clip {0} does not exist for animation manager {1}", clipName, manager.gameObject.PathName());
		}

		// A negative delay skips the Continue stage, so the state goes straight from Playing to
		// Done. A delay of 0 sets Continue at once. For example, 0.5 sets Continue after half a
		// second and Done when the clip stops.
		if (continueDelay < 0) {
			// A looping clip never stops playing, so it is marked Done without waiting.
			if (!manager.WillLoop()) {
				while (manager.isPlaying) {
					yield return 0;
				}
			}
			if (AppConfig.logAnimPlaybackState) {
				Log.Debug("PlayClip({0}) complete", clipName);
			}
			state = State.Done;
		} else {
			if (continueDelay > 0) {
				if (AppConfig.logAnimPlaybackState) {
					Log.Debug("PlayClip({0}) waiting {1}s", clipName, continueDelay);
				}
				yield return new WaitForSeconds(continueDelay);
			}
			state = State.Continue;
			if (!manager.WillLoop()) {
				while (manager.isPlaying) {
					yield return 0;
				}
			}
			if (AppConfig.logAnimPlaybackState) {
				Log.Debug("PlayClip({0}) complete", clipName);
			}
			state = State.Done;
		}
	}
}
