/*
 * A scene-level test bench for special effects: Start creates the manager singletons and a
 * character entity, resets the toggle state, restores the last animation choice, preloads an
 * effect asset and starts a model-pooling test. UI handlers cycle the shared index and enum
 * fields, and each ends with UpdateUI so the labels match that state. Play reads those fields plus
 * two fixed static modes to decide where the effect spawns, whether it loops and which delayed
 * follow-up coroutine runs. SpecialEffectDone is subscribed on each played effect and resets the
 * trigger and timer state. Update advances the on-screen timer and moves the entity around a
 * circle.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using ICSharpCode.SharpZipLib.Zip;

public class SpecialEffectDefinitionTester : MonoBehaviour
{
	/// <summary>
	/// Selects which delayed follow-up coroutine Play schedules. Inside this class the name hides
	/// UnityEngine.PlayMode.
	/// </summary>
	private enum PlayMode
	{
		Normal,
		StopPending,
		DetachFromHost,
		StopPersistent,
		TogglePersistent
	}
	
	/// <summary>
	/// SpecifiedEffectPackage instantiates the inspector-assigned prefab and plays it directly.
	/// AssetBundleEffectPackage goes through SpecialEffectManager with skillAssetPath, and the
	/// manager owns the resulting object.
	/// </summary>
	private enum TestMode
	{
		SpecifiedEffectPackage,
		AssetBundleEffectPackage
	}
	
	public enum CharacterMovement
	{
		Stationary,
		Forward,
		Backward
	}
	
	public enum EffectLocation
	{
		OnCharacter,
		InEnvironment
	}
	
	/// <summary>
	/// Both modes are static readonly, so every branch on them in Play and SpecialEffectDone is
	/// fixed for the run; changing behaviour means editing these initialisers.
	/// </summary>
	private static readonly TestMode testMode 						= TestMode.SpecifiedEffectPackage;
	private static readonly PlayMode playMode						= PlayMode.Normal;

	// Use this for initialization
	void Start ()
	{
		Log.Warning("Started");
		
		// The singletons must exist before CreateEntityObject and before any call to Play, because
		// Play and the coroutines reach them through Instance.
		GameQueue.Instantiate();

		// set up the version format since base editor script doesn't
		WarehouseManager.VersionFormat = "{1:0}";
	
		//	Create required singletons
		AssetBundleManager.Instantiate();
		EntityPoolManager.Instantiate();
		SpecialEffectManager.Instantiate();
		
		CreateEntityObject();
		
		characterMovement = CharacterMovement.Stationary;
		triggerEffectIndex = 0;
		pauseOnTriggerIndex = 0;
		timeScaleIndex = 0;
		persistentIndex = 0;
		runningIndex = 0;
		effectLocation = EffectLocation.OnCharacter;
		movementAngle = 0.0f;
		movementAngleRate = 60.0f;
		movementRadius = 3.0f;
		timeElapsing = false;
		timeElapsedSeconds = 0.0f;
		
		// PlayerPrefs.GetInt returns 0 for a missing key. The modulo keeps a stored index in range
		// if the name list has shrunk, e.g. stored 5 with 3 names gives 2. animationNames must
		// therefore contain at least one entry.
		animationIndex = PlayerPrefs.GetInt(animationIndexKey);
		animationIndex = animationIndex % animationNames.Length;

		// UpdateUI dereferences entityGameObject, so it has to run after CreateEntityObject.
		UpdateUI();
		UpdateTimer();

		// Preloads the asset that the manager-driven branches of Play request by the same path.
		SpecialEffectManager.Instance.LoadEffectAssetWithPartialPath(skillAssetPath, 2);

        StartCoroutine(TestEntityModelPooling());
	}

	private static readonly string	skillAssetPath = "CaptainAmerica/captainAmerica_skill1_fx_package";

	/// <summary>
	/// Builds the hierarchy entityRoot, then CharacterEntity, then the character model, then the
	/// blob shadow. Update and the step-in tween move entityGameObject, while effects attach to
	/// characterGameObject. DetachEffectFromHost calls this again to rebuild the entity after
	/// destroying it.
	/// </summary>
	private void CreateEntityObject()
	{
		entityGameObject = new GameObject();
		entityGameObject.name = "CharacterEntity";
		entityGameObject.transform.parent = entityRoot;
		
		characterGameObject = entityGameObject.InstantiateAsChild(characterInGameModelPrefab);
		
		GameObject blobShadow = Instantiate(blobShadowPrefab) as GameObject;
		blobShadow.transform.parent = characterGameObject.transform;
		
		BlobShadow shadowScript = characterGameObject.AddComponent<BlobShadow>();
		shadowScript.shadowObject = blobShadow;
	}

	/// <summary>
	/// Polls once per frame until the InstanceProxy returns a non-null instance. There is no
	/// timeout, so it keeps running for as long as Instantiate returns null.
	/// </summary>
	public IEnumerator CheckForInstantiate(GameObject instanceProxyObject)
	{
		Log.Warning("@@@@@@@@ Starting to check now");
		while (true)
		{
			Log.Warning("@@@@@@@@ Checking instance proxy now");
			GameObject newInstance = instanceProxyObject.GetComponent<InstanceProxy>().Instantiate();
			Log.Warning("@@@@@@@@ Got instance = " + (newInstance == null ? "NULL" : "NOT NULL"));
			if (newInstance != null)
			{
				break;
			}
			yield return 0;
		}
		yield return 0;
	}

	/// <summary>
	/// Runs a fixed script: fade-out despawn at 2 s, shader reset 4 s later, a smash animation 2 s
	/// after that, and then Play 1.75 s later, for 9.75 s in all. WaitForSeconds uses scaled time,
	/// so a time scale of 0.5 doubles every gap.
	/// </summary>
	public IEnumerator DelayedPlay()
	{
		yield return new WaitForSeconds(2.0f);

		EntityDespawnController despawnController = 
			characterGameObject.AddComponent<EntityDespawnController>();
		despawnController.Despawn(EntityDespawnController.DespawnStyle.FadeOutEnemy, despawner =>
			{
				Log.Warning("done fading");
			});

		yield return new WaitForSeconds(4.0f);

		despawnController.ResetShaderProperties();

		yield return new WaitForSeconds(2.0f);

		Log.Warning("@@@@@@@@ Starting intermediate animation");
		characterGameObject.GetComponent<Animator>().SetBool("smash_twohand", true);
		yield return new WaitForSeconds(1.75f);

		Log.Warning("@@@@@@@@ Done waiting");
		
		Play();

		yield return 0;
	}

	public void Play()
	{
		// Index 0 means no persistence, so any earlier effect is detached from the character
		// first. With a persistent setting, older effects are left running alongside the new one.
		if (persistentIndex == 0)
		{
			// Stop an old persistent effect
			SpecialEffectManager.Instance.DetachSpecialEffect(characterGameObject);
		}
		
		if (effectLocation == EffectLocation.OnCharacter)
		{
			// The step-in runs only while stationary, because in the moving modes Update
			// overwrites the position every frame. The position is reset first so repeated
			// triggers start from the origin. For example, a distance of 2 and 500 ms tween the
			// entity 2 units along local z over 0.5 s.
			if (characterMovement == CharacterMovement.Stationary &&
			    stepInDistance != 0 && activationTimeInMilliseconds > 0)
			{
				entityGameObject.transform.localPosition = Vector3.zero;
				entityGameObject.transform.localRotation = Quaternion.identity;
				
				HOTween.To(entityGameObject.transform, activationTimeInMilliseconds / 1000.0f,
				           new TweenParms().Prop("localPosition", new Vector3(0, 0, stepInDistance)).Ease(EaseType.Linear)
				           .OnComplete(delegate() { Log.Debug("Completed step-in"); }));
			}

			if (animationNames[animationIndex] != "none")
			{
				// While running, the running flag is cleared and WaitForIdle restores it once the
				// animator reaches idle. The selected trigger below still fires right away.
				if (runningIndex == 1)
				{
					characterGameObject.GetComponent<Animator>().SetBool(EntityAnimController.runningId, false);
					StartCoroutine(WaitForIdle());
				}
				
				Log.Warning("@@@@@@@@ Starting animation \"{0}\"", animationNames[animationIndex]);
				characterGameObject.GetComponentInChildren<Animator>().SetTrigger(animationNames[animationIndex]);
			}

			bool loopEffect = 
				(persistentIndex > 0 ||
				 playMode == PlayMode.StopPersistent ||
				 playMode == PlayMode.TogglePersistent);

			if (testMode == TestMode.SpecifiedEffectPackage)
			{
				Log.Warning("@@@@@@@@ Playing with specified package: " + effectPackagePrefab.name);

				GameObject effectPackage = entityGameObject.InstantiateAsChild(effectPackagePrefab);
				effectPackage.GetComponent<SpecialEffect>().Play(effectPackagePrefab.name,
				                                                 characterGameObject,
				                                                 true,
				                                                 loopEffect,
				                                                 entityGameObject.transform.forward);

				// Uses persistentValues: 0 (Off) and infinity (Forever) skip this call, so only 10
				// or 5 set a fixed duration in seconds.
				if (persistentValues[persistentIndex] > 0 && persistentValues[persistentIndex] < float.PositiveInfinity)
				{
					effectPackage.GetComponent<SpecialEffect>().SetPersistentEffectDuration(persistentValues[persistentIndex]);
				}

				// Each Play subscribes on its own new instance, so SpecialEffectDone fires once
				// for each spawned package.
				effectPackage.GetComponent<SpecialEffect>().SpecialEffectDone += SpecialEffectDone;
			}
			else
			{
				Log.Warning("@@@@@@@@ Playing with specified asset: " + skillAssetPath + " on " +
				            "character object " + characterGameObject.name);

				SpecialEffect specialEffect = null;

				if (loopEffect)
				{
					if (persistentValues[persistentIndex] > 0 && persistentValues[persistentIndex] < float.PositiveInfinity)
					{
						specialEffect = SpecialEffectManager.Instance.StartPersistentEffectWithAssetPath(characterGameObject,
						                                                                                 skillAssetPath, true,
						                                                                                 persistentValues[persistentIndex]);
					}
					else
					{
						specialEffect = SpecialEffectManager.Instance.StartPersistentEffectWithAssetPath(characterGameObject,
					                                               skillAssetPath, true);
					}
				}
				else
				{
					specialEffect = SpecialEffectManager.Instance.StartSpecialEffectWithAssetPath(characterGameObject,
					                                                          skillAssetPath, true);
				}

				// The handler is attached only when the manager returned a live effect. Otherwise
				// triggerEffectIndex stays at 1 and the timer keeps counting until another
				// completion resets them.
				if (specialEffect != null && !specialEffect.effectAbortedEarly)
				{
					specialEffect.SpecialEffectDone += SpecialEffectDone;
				}
			}
		}
		else if (effectLocation == EffectLocation.InEnvironment)
		{
			bool loopEffect = 
				(persistentIndex > 0 ||
				 playMode == PlayMode.StopPersistent ||
				 playMode == PlayMode.TogglePersistent);

			if (testMode == TestMode.SpecifiedEffectPackage)
			{
				Log.Warning("@@@@@@@@ Playing with specified package: " + effectPackagePrefab.name);
				
				// In the world location the package is parented to and hosted by entityRoot rather
				// than the character. UpdateUI deactivates the character entity in this mode.
				GameObject effectPackage = entityRoot.InstantiateAsChild(effectPackagePrefab);
				effectPackage.GetComponent<SpecialEffect>().Play(effectPackagePrefab.name,
				                                                 entityRoot.gameObject,
				                                                 true,
				                                                 loopEffect,
				                                                 entityGameObject.transform.forward);
				
				if (persistentValues[persistentIndex] > 0 && persistentValues[persistentIndex] < float.PositiveInfinity)
				{
					effectPackage.GetComponent<SpecialEffect>().SetPersistentEffectDuration(persistentValues[persistentIndex]);
				}

				effectPackage.GetComponent<SpecialEffect>().SpecialEffectDone += SpecialEffectDone;
			}
			else
			{
				Log.Warning("@@@@@@@@ Playing with specified asset: " + skillAssetPath + " on " +
				            "character object " + characterGameObject.name);
				
				SpecialEffect specialEffect = null;
				// Spawns at the root's origin facing +z, and the persistence setting plays no part
				// here.
				specialEffect = SpecialEffectManager.Instance.
						StartSpecialEffectAtPosition(entityRoot.gameObject, skillAssetPath,
				                                     Vector3.zero, new Vector3(0, 0, 1));

				if (specialEffect != null && !specialEffect.effectAbortedEarly)
				{
					specialEffect.SpecialEffectDone += SpecialEffectDone;
				}
			}
		}
		
		// The timer restarts on every Play and accumulates in Update until SpecialEffectDone stops
		// it.
		timeElapsedSeconds = 0.0f;
		timeElapsing = true;

		// Normal mode and world placement schedule no follow-up. The other modes run a delayed
		// action against characterGameObject.
		if (playMode == PlayMode.Normal || effectLocation == EffectLocation.InEnvironment)
		{
		}
		else if (playMode == PlayMode.StopPending)
		{
			StartCoroutine(StopPendingEffect(stopPendingDelay));
		}
		else if (playMode ==  PlayMode.DetachFromHost)
		{
			StartCoroutine(DetachEffectFromHost(detachFromHostDelay));
		}
		else if (playMode ==  PlayMode.StopPersistent)
		{
			StartCoroutine(StopPersistentEffect(stopPersistentDelay));

		}
		else if (playMode ==  PlayMode.TogglePersistent)
		{
			StartCoroutine(TogglePersistentEffect(togglePersistentDelay));
		}
	}
	
	private IEnumerator StopPendingEffect(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		SpecialEffectManager.Instance.StopPendingSpecialEffects(characterGameObject);
		
		yield return 0;
	}
	
	/// <summary>
	/// After the delay it waits one more frame, then detaches effects from the character before
	/// destroying the whole entity. It rebuilds the entity 2 s later, and during that gap
	/// entityGameObject refers to a destroyed object.
	/// </summary>
	private IEnumerator DetachEffectFromHost(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		Log.Warning("@@@@@@@@ About to detach from host to kill entity");
		
		yield return 0;

		SpecialEffectManager.Instance.DetachSpecialEffect(characterGameObject);

		Log.Warning("@@@@@@@@ About to destroy entity");

		Destroy(entityGameObject);

		yield return new WaitForSeconds(2.0f);

		CreateEntityObject();
	}

	private IEnumerator StopPersistentEffect(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		SpecialEffectManager.Instance.StopPersistentEffects(characterGameObject);
		
		yield return 0;
	}

	/// <summary>
	/// With the 10 s delay this stops persistent effects at 10 s, replays the package as looping at
	/// 20 s and stops it again at 30 s, all in scaled time.
	/// </summary>
	private IEnumerator TogglePersistentEffect(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		SpecialEffectManager.Instance.StopPersistentEffects(characterGameObject);
		
		yield return new WaitForSeconds(delay);
		
		GameObject effectPackage = entityGameObject.InstantiateAsChild(effectPackagePrefab);
		effectPackage.GetComponent<SpecialEffect>().Play(effectPackagePrefab.name,
		                                                 characterGameObject,
		                                                 true,
		                                                 true,
		                                                 entityGameObject.transform.forward);
		effectPackage.GetComponent<SpecialEffect>().SpecialEffectDone += SpecialEffectDone;
		
		yield return new WaitForSeconds(delay);
		
		SpecialEffectManager.Instance.StopPersistentEffects(characterGameObject);
	}

	// Update is called once per frame
	void Update ()
	{
		// Check to update the timer
		if (timeElapsing)
		{
			// Time.deltaTime is scaled, so the timer shows game time under the chosen time scale.
			timeElapsedSeconds += Time.deltaTime;
			UpdateTimer();
		}
		
		// Check to move the character
		if (entityGameObject != null)
		{
			if (characterMovement == CharacterMovement.Forward ||
			    characterMovement == CharacterMovement.Backward)
			{
				if (characterMovement == CharacterMovement.Forward)
				{
					// The angle changes at 60 degrees per second.
					movementAngle += movementAngleRate * Time.deltaTime;
				}
				else if (characterMovement == CharacterMovement.Backward)
				{
					movementAngle -= movementAngleRate * Time.deltaTime;
				}
				// These checks wrap the angle into the range 0 to 360 after one frame's step.
				if (movementAngle >= 360.0f)
				{
					movementAngle -= 360.0f;
				}
				if (movementAngle < 0.0f)
				{
					movementAngle += 360.0f;
				}
				
				// The entity orbits the origin on an XZ circle of radius 3, e.g. angle 90 gives
				// (0, 0, 3). A yaw of minus the angle points its forward axis along the direction
				// of increasing angle, so it faces its travel in Forward mode and faces backwards
				// in Backward mode.
				entityGameObject.transform.position =
					new Vector3(movementRadius * Mathf.Cos(Mathf.Deg2Rad * movementAngle), 0,
					            movementRadius * Mathf.Sin(Mathf.Deg2Rad * movementAngle));
				entityGameObject.transform.rotation = Quaternion.Euler(0, -movementAngle, 0);
			}
		}
	}
	
	/// <summary>
	/// Cycles Stationary, Forward, Backward. Returning to Stationary leaves the entity wherever
	/// Update last placed it.
	/// </summary>
	public void OnToggleCharacter()
	{
		if (characterMovement == CharacterMovement.Stationary)
		{
			characterMovement = CharacterMovement.Forward;
		}
		else if (characterMovement == CharacterMovement.Forward)
		{
			characterMovement = CharacterMovement.Backward;
		}
		else
		{
			characterMovement = CharacterMovement.Stationary;
		}
		UpdateUI();
	}

	/// <summary>
	/// With persistence on, a press while executing stops the loop and returns without playing, so
	/// the button alternates start and stop. Otherwise each press cancels pending effects, marks
	/// the trigger as executing and plays again.
	/// </summary>
	public void OnToggleTriggerEffect()
	{
		if (triggerEffectIndex > 0)
		{
			SpecialEffectManager.Instance.StopPendingSpecialEffects(characterGameObject);
		}
		
		if (persistentIndex > 0 && triggerEffectIndex == 1)
		{
			// Turning off a currently active loop
			SpecialEffectManager.Instance.StopPersistentEffects(characterGameObject);
			triggerEffectIndex = 0;
			UpdateUI();
			return;
		}
		
		if (triggerEffectIndex == 0)
		{
			triggerEffectIndex++;
		}

		Play();
		
		// After Play kicks in
		UpdateUI();
	}
	
	public void OnTogglePauseOnTrigger()
	{
		// Alternates between 0 and 1. The value is shown by UpdateUI.
		pauseOnTriggerIndex++;
		if (pauseOnTriggerIndex > 1)
		{
			pauseOnTriggerIndex = 0;
		}
		UpdateUI();
	}
	
	public void OnToggleTimeScale()
	{
		timeScaleIndex++;
		if (timeScaleIndex >= timeScaleValues.Length)
		{
			timeScaleIndex = 0;
		}
		// Sets the global time scale, which also stretches every WaitForSeconds delay and the
		// on-screen timer.
		Time.timeScale = timeScaleValues[timeScaleIndex];
		UpdateUI();
	}
	
	public void OnToggleAnimation()
	{
		animationIndex++;
		if (animationIndex >= animationNames.Length)
		{
			animationIndex = 0;
		}
		
		// Saved so that Start restores the same animation on the next run.
		PlayerPrefs.SetInt(animationIndexKey, animationIndex);
		
		UpdateUI();
	}

	public void OnTogglePersistent()
	{
		// Cycles through the four persistentValues entries: Off, Forever, 10 s, 5 s.
		persistentIndex++;
		if (persistentIndex >= persistentValues.Length)
		{
			persistentIndex = 0;
		}
		UpdateUI();
	}

	public void OnToggleLocation()
	{
		switch (effectLocation)
		{
			case EffectLocation.OnCharacter:
				effectLocation = EffectLocation.InEnvironment;
				break;
			case EffectLocation.InEnvironment:
				effectLocation = EffectLocation.OnCharacter;
				break;
			// Any unexpected value falls back to OnCharacter.
			default:
				effectLocation = EffectLocation.OnCharacter;
				break;
		}
		UpdateUI();
	}
	
	public void OnToggleRunning()
	{
		runningIndex++;
		if (runningIndex > 1)
		{
			runningIndex = 0;
		}

		// Entering the running state also triggers the effect immediately through
		// OnToggleTriggerEffect.
		if (runningIndex == 1)
		{
			characterGameObject.GetComponent<Animator>().SetTrigger("start_run");
			characterGameObject.GetComponent<Animator>().SetBool(EntityAnimController.runningId, true);
			OnToggleTriggerEffect();
		}
		else
		{
			characterGameObject.GetComponent<Animator>().SetBool(EntityAnimController.runningId, false);
		}
		
		UpdateUI();
	}
	
	/// <summary>
	/// Rewrites every label from the current state and shows the character entity only when effects
	/// play on the character. Each handler calls it after changing state.
	/// </summary>
	private void UpdateUI()
	{
		// set the label text for each field
		characterLabel.text = "Movement";
		triggerEffectLabel.text = "Play effect";
		pauseOnTriggerLabel.text = "Pause on play";
		timeScaleLabel.text = "Time scale";
		animationLabel.text = "Animation";
		persistentLabel.text = "Persistent";
		runningLabel.text = "Animation";
		
		switch (characterMovement)
		{
			case CharacterMovement.Stationary:
				characterValue.text = "Stationary";
				break;
			case CharacterMovement.Forward:
				characterValue.text = "Forward";
				break;
			case CharacterMovement.Backward:
				characterValue.text = "Backward";
				break;
			default:
				characterValue.text = "Undefined";
				break;
		}

		switch (triggerEffectIndex)
		{
		case 0:
			triggerEffectValue.text = "Trigger now";
			break;
		case 1:
			triggerEffectValue.text = "Executing";
			break;
		default:
			triggerEffectValue.text = "Undefined";
			break;
		}

		switch (pauseOnTriggerIndex)
		{
		case 0:
			pauseOnTriggerValue.text = "No";
			break;
		case 1:
			pauseOnTriggerValue.text = "Yes";
			break;
		default:
			pauseOnTriggerValue.text = "Undefined";
			break;
		}

		switch (persistentIndex)
		{
		case 0:
			persistentValue.text = "Off";
			break;
		case 1:
			persistentValue.text = "Forever";
			break;
		case 2:
		case 3:
			// Cases 2 and 3 show the duration itself, e.g. 10 becomes "10 s".
			persistentValue.text = String.Format("{0} s", persistentValues[persistentIndex]);
			break;
		default:
			persistentValue.text = "Undefined";
			break;
		}

		switch (runningIndex)
		{
		case 0:
			runningValue.text = "Idle";
			break;
		case 1:
			runningValue.text = "Running";
			break;
		default:
			runningValue.text = "Running";
			break;
		}
		
		// N2 gives two decimals, e.g. 0.75 shows "0.75" and 1 shows "1.00".
		timeScaleValue.text = timeScaleValues[timeScaleIndex].ToString("N2");
		
		animationValue.text = animationNames[animationIndex];

		locationLabel.text = "Location";
		locationValue.text = effectLocation == EffectLocation.OnCharacter ? "On character" : "In world";

		entityGameObject.SetActive(effectLocation == EffectLocation.OnCharacter);
	}
	
	public void UpdateTimer()
	{
		// N3 gives three decimals, e.g. 1.5 shows "1.500 s".
		timerValue.text = timeElapsedSeconds.ToString("N3") + " s";
	}

	/// <summary>
	/// Ends the current run by clearing the executing flag, stopping the timer and refreshing the
	/// labels.
	/// </summary>
	private void SpecialEffectDone(SpecialEffect specialEffect)
	{
		Log.Warning("@@@@@@@@ Special effect was completed - " + specialEffect.name);
		
		if (testMode == TestMode.SpecifiedEffectPackage)
		{
			// Cleanup.  Not done for the central special effect manager
			// since it destroys the specialEffect object and any children
			// come along for the ride.
			Destroy(specialEffect.gameObject);
		}

		triggerEffectIndex = 0;
		timeElapsing = false;
		
		UpdateUI();
	}

	/// <summary>
	/// Places four empty hosts 2 units apart along x at z = 2 under entityRoot. The first three get
	/// models at once and four model pools are filled with 2, 3, 5 and 7 entries. After 10 s the
	/// fourth host requests a model whose path matches one of those pools.
	/// </summary>
	private System.Collections.IEnumerator TestEntityModelPooling()
	{
		GameObject testIntentEntity1 = new GameObject();
		GameObject testIntentEntity2 = new GameObject();
		GameObject testIntentEntity3 = new GameObject();
		GameObject testIntentEntity4 = new GameObject();

        testIntentEntity1.transform.localPosition = new Vector3(-3.0f, 0.0f, 2.0f);
        testIntentEntity2.transform.localPosition = new Vector3(-1.0f, 0.0f, 2.0f);
        testIntentEntity3.transform.localPosition = new Vector3(1.0f, 0.0f, 2.0f);
        testIntentEntity4.transform.localPosition = new Vector3(3.0f, 0.0f, 2.0f);

        testIntentEntity1.name = "Test intent entity 1";
        testIntentEntity2.name = "Test intent entity 2";
        testIntentEntity3.name = "Test intent entity 3";
        testIntentEntity4.name = "Test intent entity 4";

        testIntentEntity1.transform.parent = entityRoot.transform;
        testIntentEntity2.transform.parent = entityRoot.transform;
        testIntentEntity3.transform.parent = entityRoot.transform;
        testIntentEntity4.transform.parent = entityRoot.transform;

		EntityPoolManager.Instance.CreateEntityModel(
            testIntentEntity1,
			"Heroes/Ironman1_mark3/ironman_1");
		EntityPoolManager.Instance.CreateEntityModel(
            testIntentEntity2,
			"Heroes/Ironman1_mark3/ironman_1");
		EntityPoolManager.Instance.CreateEntityModel(
            testIntentEntity3,
            "Heroes/Ironman1_mark3/ironman_1");

		EntityPoolManager.Instance.CreateEntityModelInPool("Heroes/CaptainAmerica2_secret_avengers/CaptainAmerica2_body",2);
        EntityPoolManager.Instance.CreateEntityModelInPool("Heroes/Blackwidow1_modern/BlackWidow1_body",3);
        EntityPoolManager.Instance.CreateEntityModelInPool("Enemies/Blackdwarf1_modern/blackdwarf1",5);
        EntityPoolManager.Instance.CreateEntityModelInPool("Enemies/ClaiveGuard_modern/ClaiveGuard_body",7);

		yield return new WaitForSeconds(10.0f);

		EntityPoolManager.Instance.CreateEntityModel(
            testIntentEntity4,
			"Enemies/ClaiveGuard_modern/ClaiveGuard_body");

		yield return 0;
	}

	private IEnumerator WaitForIdle()
	{
		WaitForSeconds wait = new WaitForSeconds(0.1f);
		
		Animator animator = characterGameObject.GetComponent<Animator>();
		// Checks layer 0 every 0.1 s of scaled time until the current state is named "idle", then
		// turns running back on.
		while (!animator.GetCurrentAnimatorStateInfo(0).IsName("idle"))
		{
			yield return wait;
		}
		
		characterGameObject.GetComponent<Animator>().SetTrigger("start_run");
		characterGameObject.GetComponent<Animator>().SetBool(EntityAnimController.runningId, true);

		yield return 0;
	}

	/// <summary>
	/// Delays for the follow-up coroutines, in seconds of scaled time.
	/// </summary>
	private static readonly float stopPendingDelay = 0.1f;
	private static readonly float detachFromHostDelay = 0.9f;
	private static readonly float stopPersistentDelay = 5.0f;
	private static readonly float togglePersistentDelay = 10.0f;

	public GameObject characterInGameModelPrefab;
	public GameObject effectPackagePrefab;
	/// <summary>
	/// Offset along the entity's local z. The step-in runs only when this is non-zero and the
	/// activation time is positive.
	/// </summary>
	public float stepInDistance;
	/// <summary>
	/// Converted to seconds by dividing by 1000 when the step-in tween is built.
	/// </summary>
	public float activationTimeInMilliseconds;

	public Transform entityRoot;
	private GameObject entityGameObject;
	private GameObject characterGameObject;

	private Animator characterAnimator;
	private CharacterMovement characterMovement;

	private int triggerEffectIndex;
	private int pauseOnTriggerIndex;
	private int timeScaleIndex;
	private int animationIndex;
	private int persistentIndex;
	private int runningIndex;
	private EffectLocation effectLocation;
	
	private float[] timeScaleValues = { 1.0f, 0.75f, 0.5f, 0.25f, 0.1f };
	/// <summary>
	/// Indexed by persistentIndex: 0 means not persistent, infinity means no fixed duration, and
	/// the rest are durations in seconds. UpdateUI's switch assumes exactly this four-entry layout.
	/// </summary>
	private float[] persistentValues = { 0, float.PositiveInfinity, 10, 5 };
	
	// UI
	public UILabel characterLabel;
	public UILabel triggerEffectLabel;
	public UILabel pauseOnTriggerLabel;
	public UILabel timeScaleLabel;
	public UILabel animationLabel;
	public UILabel persistentLabel;
	public UILabel runningLabel;
	public UILabel locationLabel;
	
	public UILabel characterValue;
	public UILabel triggerEffectValue;
	public UILabel pauseOnTriggerValue;
	public UILabel timeScaleValue;
	public UILabel timerValue;
	public UILabel animationValue;
	public UILabel persistentValue;
	public UILabel runningValue;
	public UILabel locationValue;
	
	// Update related parameters
	private float movementAngle;
	private float movementAngleRate;
	private float movementRadius;
	private bool timeElapsing;
	private float timeElapsedSeconds;
	
	/// <summary>
	/// Trigger names passed to Animator.SetTrigger. An entry of "none" skips the animation.
	/// </summary>
	public String[] animationNames;
	private string animationIndexKey = "vfxTestAnimationIndex";
	
	public GameObject blobShadowPrefab;
}
