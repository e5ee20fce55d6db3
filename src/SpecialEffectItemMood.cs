/*
 * Tints the screen with a mood colour through a VignetteEffectController on the main camera. Play
 * clamps the fade and hold times and starts a coroutine that waits the delay, starts the fade-in,
 * hold and fade-out on the controller, waits the total time and reports completion.
 */
using System.Collections;
using UnityEngine;
[AddComponentMenu("Special Effects/Special Effect Item Mood")]
public class SpecialEffectItemMood : SpecialEffectItem
{
	// PUBLIC
	public float fadeInTime;
	public float holdTime;
	public float fadeOutTime;
	public Color moodColor;
	public bool onlyForLocalPlayer;
	
	// PRIVATE
	VignetteEffectController vignetteEffectController;
	float duration;
	
	// INITIALIZATION
	public override void Play(Transform newEntityTransform, Transform newGameModelTransform, bool isLocalPlayer, Vector3 newFacingDirection)
	{
		base.Play(newEntityTransform, newGameModelTransform, isLocalPlayer, newFacingDirection);
		
		// Negative times count as zero; fade-in 0.5, hold 1 and fade-out 0.5 give a total of 2 s.
		fadeInTime = Mathf.Max(0.0f, fadeInTime);
		holdTime = Mathf.Max(0.0f, holdTime);
		fadeOutTime = Mathf.Max(0.0f, fadeOutTime);
		duration = fadeInTime + holdTime + fadeOutTime;
		
		// The controller is looked up on each Play, on the camera that is main at that moment.
		vignetteEffectController = Camera.main.GetComponent<VignetteEffectController>();
		
		// start effect
		StartCoroutine(PlayEffect(isLocalPlayer));
	}
	
	private IEnumerator PlayEffect(bool isLocalPlayer)
	{
		// effect is delayed
		if (delay > 0)
		{
			yield return new WaitForSeconds(delay);
		}
		else
		{
			yield return 0;
		}
		
		// effect cannot run
		if (vignetteEffectController == null)
		{
			EffectCompleted();
			yield break;
		}
		
		// No mood when not local player.
		if ((!isLocalPlayer && onlyForLocalPlayer) || !vignetteEffectController.enabled)
		{
			// end effect
			EffectCompleted();
			yield break;
		}
		
		// effect started
		EffectStarted();
		
		// apply the mood color
        if (!SpecialEffectManager.disableVisualEffectsForTesting && vignetteEffectController != null)
        {
		    vignetteEffectController.ExecuteMoodColorEffect(moodColor, fadeInTime, holdTime, fadeOutTime);
        }
			
		if (duration > 0)
		{
			yield return new WaitForSeconds(duration);
		}
		
		EffectCompleted();
		yield return 0;
	}
}
