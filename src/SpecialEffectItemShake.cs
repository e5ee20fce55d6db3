/*
 * Shakes the main camera through a Shaker component. Play decides from the activation condition
 * whether the shake runs and how strong it is, gets or adds the Shaker, and starts a coroutine
 * that waits the delay, configures and fires the shake, waits its duration and reports completion.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Special Effects/Special Effect Item Shake")]
public class SpecialEffectItemShake : SpecialEffectItem
{
	public float duration;
	public float magnitude;
	public ActiveType activationCondition;
	
	/// <summary>
	/// Squared distance limit of 7 units, compared against sqrMagnitude so no square root is
	/// needed.
	/// </summary>
	private static readonly float maximumDistanceForShakeSquared = 49.0f;
	private Shaker shaker;
	private float magnitudeScaling = 1.0f;
	
	public override void Play( Transform newEntityTransform, Transform newGameModelTransform, bool isLocalPlayer, Vector3 newFacingDirection  )
	{
		base.Play( newEntityTransform, newGameModelTransform, isLocalPlayer, newFacingDirection );
		
		// See if this shake is active.
		bool active = true;
		magnitudeScaling = 1.0f;
		// For the local player the shake always runs at full strength; PlayerAndAllies also runs
		// at full strength for everyone.
		if(!isLocalPlayer)
		{
			if(activationCondition == ActiveType.PlayerOnly)
			{
				// Not local player.
				active = false;
			}
			else if(activationCondition == ActiveType.PlayerAndAlliesCloseBy)
			{
				
				if(EntityManager.Instance == null)
				{
					active = false;
				}
				else
				{
					IntentEntity playerEntity = EntityManager.Instance.GetPlayerEntity();
					if(playerEntity == null)
					{
						active = false;
					}
					else
					{
						// See if the player/ally is close enough by.
						float distanceSquared = (entityTransform.localPosition - playerEntity.transform.localPosition).sqrMagnitude;
						if(distanceSquared >= maximumDistanceForShakeSquared)
						{
							active = false;
						}
						else
						{
							// Strength falls off linearly with squared distance: at distance 3.5
							// the square is 12.25, ratio 0.25, scaling 0.75.
							magnitudeScaling = Mathf.Lerp(1.0f, 0.0f, distanceSquared / maximumDistanceForShakeSquared);
						}
					}
				}
			}
		}
		
		// Reuses a Shaker already on this object and adds one only if none exists.
		shaker = gameObject.GetComponent<Shaker>();
		if (shaker == null)
		{
			shaker = gameObject.AddComponent<Shaker>();
		}
		
		// do the shaking thing
		StartCoroutine(PlayEffect(active));
	}
	
	private IEnumerator PlayEffect(bool effectActive)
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
		
		if (!effectActive)
		{
			// An inactive shake still completes, but never reports a start.
			EffectCompleted();
			yield break;
		}
		
		// effect started
		EffectStarted();

		// The target and strength are set only here, after the delay.
		shaker.target = Camera.main.transform;
		shaker.durationSeconds = duration;
		shaker.magnitude = magnitudeScaling * magnitude;

		if (!SpecialEffectManager.disableVisualEffectsForTesting)
        {
		    shaker.ShakeIt();
        }

		if (duration > 0)
		{
			yield return new WaitForSeconds(duration);
		}

		EffectCompleted();
		yield return 0;
	}
	
	
	public enum ActiveType
	{
		PlayerOnly,
		PlayerAndAllies,
		PlayerAndAlliesCloseBy
	}
}
