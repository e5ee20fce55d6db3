/*
 * Turns UICamera touch state into gameplay events each frame: taps, swipes, repeated taps while
 * held, and aiming then firing skills. Update follows one press from its start on a ground, enemy
 * or item collider to its release, while aimingSkillId holds the skill being aimed. HUD skill
 * buttons call OnSkillButtonPressed, and each firing raises AimCancel and clears aimingSkillId.
 */
using UnityEngine;

public class InputManager : PerSceneSingleton<InputManager>
{
	public string aimingSkillId { get; set; }
	
	public bool isAiming()
	{
		return !string.IsNullOrEmpty(aimingSkillId);
	}

	#region delegates
	public delegate void SwipeDelegate(Vector3 direction);
	public delegate void TapDelegate(Vector3 position, GameObject selection);
	public delegate void SkillButtonDelegate(string skillId, Vector3 position);
	public delegate void AimUpdateDelegate(string skillId, Vector3 position);
	public delegate void AimCancelDelegate(string skillId);
	#endregion
	
	#region public events
	public event TapDelegate Tap = delegate {};
	public event SwipeDelegate Swipe = delegate {};
	public event SkillButtonDelegate SkillButtonPressed = delegate {};
	public event AimUpdateDelegate AimUpdate = delegate {};
	public event AimCancelDelegate AimCancel = delegate {};
	#endregion
	
	#region private const
	private const string groundString = "Ground";
	private const string enemiesString = "Enemies";
	private const string itemsString = "Items";

	public const float maximumSwipeTime = 0.5f;
	
	private const float swipeActivationRatio = 0.1f;

	private const float pressRepeatRate = 0.5f;
	#endregion

	private float defaultSkillFireDelay = 2f;
	private float automaticSkillFireTime;
	
	//press data
	private bool pressInProgress;
	private float pressTime;
	private Vector2 pressStartScreenCoords;
	private Vector3 pressStartWorldCoords;
	
	private int prevTouchCount = 0;

	private float pressRepeatTimer;
	
	private void Update()
	{
		// The hit point is flattened onto the ground plane by dropping its height, so aim and
		// swipe directions stay horizontal.
		Vector3 position = new Vector3(UICamera.lastHit.point.x, 0, UICamera.lastHit.point.z);

		// Auto-fire passes Vector3.up as the position, the same value used for auto-aiming skills
		// in OnSkillButtonPressed.
		if (isAiming() && Time.time > automaticSkillFireTime)
		{
			SkillButtonPressed(aimingSkillId, Vector3.up);
			AimCancel(aimingSkillId);
			aimingSkillId = null;
		}

		bool sendPressEnd = false;
		// A press starts only when the touch count goes from zero to one, so extra fingers never
		// start a new press.
		if (UICamera.touchCount == 1 && UICamera.touchCount > prevTouchCount) 
		{
			// new touch started
			if(hasValidCollider()) 
			{
				if(UICamera.lastHit.collider.gameObject.layer == LayerMask.NameToLayer(groundString) ||
				UICamera.lastHit.collider.gameObject.layer == LayerMask.NameToLayer(enemiesString) ||
				UICamera.lastHit.collider.gameObject.layer == LayerMask.NameToLayer(itemsString)) 
				{
					pressTime = 0;
					pressInProgress = true;
					pressStartScreenCoords = UICamera.lastTouchPosition;
					pressStartWorldCoords = position;
					pressRepeatTimer = pressRepeatRate;
				}
			}
		} 
		else if (pressInProgress && UICamera.touchCount == 0)
		{
			//send off message to handle the tap
			sendPressEnd = true;
			pressInProgress = false;
		}

		if(pressInProgress)
		{
			pressTime += Time.deltaTime;
			pressRepeatTimer -= Time.deltaTime;

			if(isAiming())
			{
				// While a press is held during aiming, the auto-fire deadline keeps moving
				// forward, so the skill fires on release rather than mid-drag.
				automaticSkillFireTime = Time.time + defaultSkillFireDelay;

				AimUpdate(aimingSkillId, position);
			}
			else
			{
				// Holding without aiming repeats a target-less tap every 0.5 seconds, the first
				// one 0.5 seconds after the press starts.
				if(pressRepeatTimer <= 0)
				{
					pressRepeatTimer = pressRepeatRate;
					Tap(position, null);
				}

				if(pressTime < maximumSwipeTime)
				{
					// A swipe needs more than a tenth of the screen width within half a second: on
					// a 1080-pixel-wide screen, over 108 pixels.
					if((UICamera.lastTouchPosition - pressStartScreenCoords).magnitude > Screen.width * swipeActivationRatio)
					{
						Swipe((position - pressStartWorldCoords).normalized);
						pressInProgress = false;
						
						sendPressEnd = false;
					}
				} 
			}
		} 
		
		if(sendPressEnd) 
		{
			if(isAiming())
			{
				SkillButtonPressed(aimingSkillId, position);
				AimCancel(aimingSkillId);
				
				aimingSkillId = null;
			}
			else
			{
				bool handled = false;
				// The release frame skips the held-press block, so the swipe test is repeated here
				// to catch movement that crossed the threshold only on that frame.
				if(pressTime < maximumSwipeTime)
				{
					if((UICamera.lastTouchPosition - pressStartScreenCoords).magnitude > Screen.width * swipeActivationRatio)
					{
						Swipe((position - pressStartWorldCoords).normalized);
						handled = true;
					}
				}
				if(!handled && hasValidCollider())
				{
					if (UICamera.lastHit.collider.gameObject.layer == LayerMask.NameToLayer(enemiesString) || 
					    UICamera.lastHit.collider.gameObject.layer == LayerMask.NameToLayer(itemsString))
					{
						Tap(position, UICamera.lastHit.collider.gameObject);
						handled = true;
					}
				}
				if(!handled)
					Tap(position, null);
			}
		}
		else if(!pressInProgress)
		{
			if(isAiming())
			{
				AimUpdate(aimingSkillId, Vector3.up);
			}
		}
		
		prevTouchCount = UICamera.touchCount;
	}

	private bool hasValidCollider()
	{
		return UICamera.lastHit.collider != null && UICamera.lastHit.collider.gameObject != null;
	}

	public void OnSkillButtonPressed(string skillId)
	{
		// Pressing the skill already being aimed cancels aiming; pressing another switches aiming
		// to it and restarts the two-second auto-fire delay.
		if(!SkillManager.IsAutoAiming(skillId)) 
		{
			if (skillId == aimingSkillId) 
			{
				// turn off aiming
				AimCancel(aimingSkillId);
				aimingSkillId = null;
			} 
			else 
			{
				if (isAiming())
				{
						AimCancel(aimingSkillId);
				}
				aimingSkillId = skillId;
				automaticSkillFireTime = Time.time + defaultSkillFireDelay;
			}
		} 
		else
		{
			if(isAiming())
			{
					AimCancel(aimingSkillId);
			}
			SkillButtonPressed(skillId, Vector3.up);
			AimCancel(skillId);
			aimingSkillId = null;
		}
	}

	public void OnSkillUseConfirmed(IntentEntity sender, string skillId)
	{
		// Aiming ends only when the confirmed skill is the one being aimed.
		if (skillId == aimingSkillId)
		{
			AimCancel(skillId);
			aimingSkillId = null;
		}
	}
}
