/*
 * Plays one sound after an optional delay and reports completion a frame later, without waiting
 * for the sound to end.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Special Effects/Special Effect Item Sound")]
public class SpecialEffectItemSound : SpecialEffectItem
{
	public AudioClip soundReference;
	public string soundGroupIdentifier;
	
	// Use this for initialization
	void Start()
	{
		
	}

	public override void Play(Transform newEntityTransform, Transform newGameModelTransform, bool isLocalPlayer, Vector3 newFacingDirection)
	{
		base.Play(newEntityTransform, newGameModelTransform, isLocalPlayer, newFacingDirection);
		StartCoroutine(PlayEffect());
	}
	
	private IEnumerator PlayEffect()
	{
		// effect is delayed
		if (delay > 0)
		{
			// No delay means no wait, so the sound starts in the same frame as Play.
			yield return new WaitForSeconds(delay);
		}

		// effect started
		EffectStarted();

		// PLAY SOUND
		if (string.IsNullOrEmpty(soundGroupIdentifier))
		{
			NGUITools.PlaySound(soundReference);
		}
		else
		{
			AudioManager.Instance.PlaySoundPositional(soundGroupIdentifier, transform);
		}

		yield return 0;
		
		EffectCompleted();
		yield return 0;
	}
}
