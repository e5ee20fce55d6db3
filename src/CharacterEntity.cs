/*
 * Drives one character in a mission from server events. Initialize resolves its skin and character
 * records and classes the character as local player, ally, enemy or boss. The event handlers then
 * turn move, skill, damage, knockback, defeat and despawn events into EntityAnimController calls,
 * overlays and analytics counts. The local player's latency masking and input components come from
 * InitLocalPlayer. Skill aiming uses two GameObjects, a targeting area and a sweep area, which
 * ShowSkillTargetingArea creates and HideSkillTargetingArea or its delayed coroutine destroys.
 * blockHitReacts is shared state that suppresses hit-react animations from a skill's ready time
 * until the next resetting event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TaltaDor.DataModel;
using Holoville.HOTween;
using TaltaDor.Game;
using Event = TaltaDor.Game.Event;
using EventType = TaltaDor.Game.EventType;

public class CharacterEntity : IntentEntity
{
    public string skinId { get; private set; }
    public string charId { get; private set; }
    public Character characterDataModel { get; private set; }
    public CharacterSkin skinDataModel { get; private set; }
    /// <summary>
    /// Read from the character record in Initialize and handed to the affinity overlay in
    /// OnModelDelivered.
    /// </summary>
    public DamageAffinity affinity { get; private set; }

    private EntityAnimController animController;
    private EntityLatencyMasking latencyMasking;
    private EntityInput inputHandler;
    private EffectAreaOverlay effectAreaOverlay;
    private EntityAcrMagnet magnetScript;

    private GameObject debugPositionMarker;
    private GameObject targetingArea;
    private GameObject targetingSweepArea;
    private bool targetingSweepAreaIsFading;
    [HideInInspector]
    public float targetingAreaIntensity;
    [HideInInspector]
    public float targetingSweepAreaIntensity;

    /// <summary>
    /// Set true in OnSkillReadyTime and cleared by initiate, activate, move and knockback handling;
    /// while it is true, HandleDamageEvent skips the hit-react animation.
    /// </summary>
    private bool blockHitReacts;

    public delegate void SkillUseConfirmedDelegate(IntentEntity sender, string skillId);
    /// <summary>
    /// Raised from HandleInitiateSkillEvent. For the local player, Initialize subscribes the
    /// InputManager, and Cleanup removes every subscriber.
    /// </summary>
    public event SkillUseConfirmedDelegate SkillUseConfirmed;

    public override string suitId
    {
        get { return skinId; }
    }

    public override float GetSpeed()
    {
        return (float)characterDataModel.Speed;
    }

    protected override void Awake()
    {
        base.Awake();
        // Fetched in Awake so the event handlers and RunCompleteHandler can reach it; the
        // component is expected on this same GameObject.
        animController = GetComponent<EntityAnimController>();
    }

    protected override void Start()
    {
        base.Start();
    }

    public override void Cleanup()
    {
        base.Cleanup();
        RemoveListeners();
        // Passing null destroys any targeting area at once instead of starting the delayed fade
        // coroutine.
        HideSkillTargetingArea(null);
        if (SkillUseConfirmed != null)
        {
            // Each delegate in the invocation list is removed one by one, which leaves
            // SkillUseConfirmed with no subscribers.
            foreach (var del in SkillUseConfirmed.GetInvocationList())
            {
                SkillUseConfirmed -= del as SkillUseConfirmedDelegate;
            }
        }

        if (effectAreaOverlay != null)
        {
            effectAreaOverlay.HideOverlay();
        }
    }

    /// <summary>
    /// Paired with RemoveListeners in Cleanup. AddListeners runs at the end of Initialize, so
    /// movement must already be set by then.
    /// </summary>
    private void AddListeners()
    {
        movement.MoveComplete += RunCompleteHandler;
        SessionManager.Instance.gameResponseProcessor.MissionEnded += HandleMissionEnd;
    }

    private void RemoveListeners()
    {
        movement.MoveComplete -= RunCompleteHandler;
        SessionManager.Instance.gameResponseProcessor.MissionEnded -= HandleMissionEnd;
    }

    private void RunCompleteHandler(EntityMovementController controller)
    {
        // Counterpart of HandleMoveEvent, which starts the run animation; this stops it when the
        // movement controller reports the move complete.
        animController.SetRunning(false);
    }

    public void InitLocalPlayer()
    {
        // Only the local player gets these components, so latencyMasking and inputHandler stay
        // null for every other entity; the null checks in the handlers rely on that.
        latencyMasking = gameObject.AddComponent<EntityLatencyMasking>();
        inputHandler = gameObject.AddComponent<EntityInput>();
    }

    public override void Initialize(short _entityId, string _skinId, string _ownerId, int stamina, int maxStamina)
    {
        base.Initialize(_entityId, _skinId, _ownerId, stamina, maxStamina);

        skinId = _skinId;
        // The skin record names its character, so the character record is looked up second,
        // through skinDataModel.CharacterId.
        skinDataModel = SessionManager.Instance.DataModel.Skins[skinId];
        charId = skinDataModel.CharacterId;
        characterDataModel = SessionManager.Instance.DataModel.Characters[charId];

        switch (characterDataModel.CharacterType)
        {
            case CharacterType.Player:
                if (EntityManager.Instance.IsLocalPlayer(ownerId))
                {
                    type = Type.LocalPlayer;

                    // Requires InitLocalPlayer to have run before Initialize, because inputHandler
                    // is only created there.
                    inputHandler.subscribeToInputEvents();
                    SkillUseConfirmed += PerSceneSingleton<InputManager>.Instance.OnSkillUseConfirmed;
                }
                else
                {
                    type = Type.Ally;
                }
                break;

            case CharacterType.NormalEnemy:
                type = Type.Enemy;
                break;

            case CharacterType.BossEnemy:
                type = Type.BossEnemy;
                break;

            case CharacterType.Bot:
                {
                    type = Type.Ally;

                    // Single-player AI and mission playbacks are controlled by player.
                    // Multiplayer AI are controlled by playerui. Each bot should have a
                    // different action channel.
                    long parsedPlayerId;
                    // If playerId does not parse as a long, the entity id is appended to ownerId;
                    // for example owner "bot" on entity 7 becomes "bot-7". A numeric playerId
                    // leaves ownerId unchanged.
                    if (!long.TryParse(playerId, out parsedPlayerId))
                    {
                        ownerId = ownerId + "-" + entityId;
                    }
                    break;
                }
            default:
                // Any character type not listed above is handled as a plain enemy.
                type = Type.Enemy;
                break;
        }
        affinity = SessionManager.Instance.DataModel.Characters[charId].Affinity;

        AddListeners();
    }

    public override string GetName()
    {
        // Bosses with no base name fall back to their character record's name run through the
        // scene translator; other types return the base name even when it is empty.
        string name = base.GetName();
        if (string.IsNullOrEmpty(name))
        {
            if (type == Type.BossEnemy)
            {
                name = PerSceneSingleton<TranslateScene>.Instance.Get(characterDataModel.name, null);
            }
        }
        return name;
    }

    public override void OnPrefabInstantiated()
    {
        // Get animator in children; bigger friendly characters moved deeper in heirarchy.
        modelObject = GetComponentInChildren<Animator>().gameObject;
        // modelObject is assigned before the base call, so the base method already sees the
        // GameObject of the first Animator found.
        base.OnPrefabInstantiated();
    }

    protected override void OnModelDelivered()
    {
        base.OnModelDelivered();

        magnetScript = modelObject.GetComponent<EntityAcrMagnet>();
        // The magnet is bound to this entity's root transform. Each FixedUpdate it pushes the
        // model's rigidbody toward that transform, or snaps the model onto it once stopColliding
        // is set.
        magnetScript.enabled = true;
        magnetScript.stopColliding = false;
        magnetScript.targetObj = transform;

        effectAreaOverlay = modelObject.GetComponent<EffectAreaOverlay>();

        foreach (var anim in modelObject.GetComponentsInChildren<Animator>())
        {
            // AlwaysAnimate keeps every child animator updating even when it is not visible.
            anim.cullingMode = AnimatorCullingMode.AlwaysAnimate;
        }

        // Setting up rigidbody
        var rb = modelObject.GetComponent<Rigidbody>();
        // Non-kinematic with collisions on, so the magnet's AddForce moves the model and the model
        // collides with the scene.
        rb.isKinematic = false;
        rb.detectCollisions = true;

        // Character overlay meshes need to be updated after model has been loaded
        var overlay = modelObject.GetComponent<CharacterAffinityOverlay>();
        overlay.StartSpawnOverlayEffect(affinity);

        // The anim controller is initialized and then restarted only after the model exists.
        animController.Initialize();
        animController.Restart();

        Singleton<SpecialEffectManager>.Instance.StartSpawnInSpecialEffect(this);
    }

    public override void HandleEvent(Event e, SequenceNumber sequenceNumber)
    {
        // For enemies and bosses, any event other than Damage or ActivateSkill cancels pending
        // special effects and hides the skill-area overlay. An overlay shown at initiate is
        // therefore cleared if a move or knockback arrives first.
        if (e.Type != EventType.Damage && e.Type != EventType.ActivateSkill)
        {
            if (type == Type.Enemy || type == Type.BossEnemy)
            {
                Singleton<SpecialEffectManager>.Instance.StopPendingSpecialEffects(modelObject);
                if (effectAreaOverlay != null)
                {
                    effectAreaOverlay.HideOverlay();
                }
            }
        }

        // Every incoming event stops the running latency-mask coroutines before base dispatch;
        // only the local player has latencyMasking.
        if (latencyMasking != null)
        {
            latencyMasking.StopAllLatencyMaskCoroutines();
        }

        base.HandleEvent(e, sequenceNumber);
    }

    protected override void HandleInitiateSkillEvent(Event e)
    {
        // Important to call base first, since it toggles models on and off.
        blockHitReacts = false;
        base.HandleInitiateSkillEvent(e);

        // Listeners get the skill id before the testing-flag check, so confirmation is raised even
        // when effect areas are disabled.
        if (SkillUseConfirmed != null)
        {
            SkillUseConfirmed(this, e.SkillId);
        }

        Skill skill = Model.Instance.Skills[e.SkillId];

        if (EntityManager.disableSkillEffectAreasForTesting)
        {
            return;
        }

        if (effectAreaOverlay != null)
        {
            // Only show effect bubble for enemies, debug auto-attack volumes and the local player's traps
            if (type == Type.Enemy || type == Type.BossEnemy ||
                (EntityManager.debugShowAutoAttackVolumes && isLocalPlayer && SkillManager.IsAutoAttack(charId, e.SkillId))
                || (isLocalPlayer && skill.PersistType == PersistType.Trap))
            {
                // Example: ReadyTime 400 and ActivationTime 600 give (1000 - 0.95) / 1000 =
                // 0.99905. This is the same divide-by-1000 scaling that
                // DestroyTargetingAreaDelayed feeds to WaitForSeconds.
                float time = (skill.ReadyTime + skill.ActivationTime - 0.95f) / 1000f;

                if (isLocalPlayer && skill.PersistType == PersistType.Trap)
                {
                    time = float.MaxValue; // End timer never, because a later mine overrides and ends this one.
                }

                // Vector3.up is treated as the no-aim value of targetFacing; in that case the
                // entity's own forward direction is used.
                Vector3 facing = targetFacing != Vector3.up ? targetFacing : transform.forward;

                effectAreaOverlay.ShowOverlay(e.SkillId, isLocalPlayer, (float)skill.StepInDistance, facing, 0f, time);
            }
        }
    }

    protected override void OnSkillReadyTime(Skill skill)
    {
        animController.PlayAnimation(skill);
        // Hit reacts stay blocked from here until HandleActivateSkillEvent or another resetting
        // handler clears the flag.
        blockHitReacts = true;

        // latencyMasking is non-null only for the local player, so this timestamp logic never runs
        // for other entities.
        if (latencyMasking != null && SkillManager.IsAutoAttack(charId, skill.SkillId))
        {
            // if it's not a new chain, update timestamp.
            if (skill.SkillId != SkillManager.GetLastAutoAttackSkillId(charId))
            {
                latencyMasking.lastAttackTime = Time.time;
            }
        }
    }

    protected override void HandleActivateSkillEvent(Event e)
    {
        base.HandleActivateSkillEvent(e);

        Skill skill = Model.Instance.Skills[e.SkillId];

        Vector3 targetPosition = NetworkStreamUtils.DecodeWorldPosition(e.Target.X, e.Target.Y);

        // A skill whose ready and activation times sum to zero is animated here; other skills get
        // their animation from OnSkillReadyTime.
        if (skill.ActivationTime + skill.ReadyTime == 0)
        {
            animController.PlayAnimation(skill);
        }

        if (isLocalPlayer)
        {
            // A local trap's overlay was shown with an endless timer in HandleInitiateSkillEvent,
            // so activation is what hides it.
            if (skill.PersistType == PersistType.Trap && effectAreaOverlay != null)
            {
                effectAreaOverlay.HideOverlay();
            }

            // Checks run in order: auto-attack first, then dodge, and any other skill counts as a
            // skill use. Only the dodge branch interrupts the SpecialEffect components under this
            // transform.
            if (SkillManager.IsAutoAttack(charId, skill.SkillId))
            {
                // melee strike for local player does not count as a skill use
            }
            else if (skill.SkillId == SkillManager.GetDodgeSkillId(charId))
            {
                // Report dodge analytics
                Singleton<AnalyticsReporting>.Instance.IncrementNumberDodges();

                // interrupt any gameplay specific special effects
                SpecialEffect[] specialEffects = transform.GetComponentsInChildren<SpecialEffect>();
                foreach (SpecialEffect specialEffect in specialEffects)
                {
                    specialEffect.InterruptEffect();
                }
            }
            else
            {
                // Report skill use analytics
                Singleton<AnalyticsReporting>.Instance.IncrementNumberSkills();
            }
        }

        // Activation ends the ready window opened in OnSkillReadyTime, so later damage can play
        // hit reacts again.
        blockHitReacts = false;
    }

    protected override void HandleMoveEvent(Event e)
    {
        base.HandleMoveEvent(e);

        Vector3 moveToPosition = NetworkStreamUtils.DecodeWorldPosition(e.Position.X, e.Position.Y);

        // Running starts only when a movement controller exists and the target differs from the
        // current position; RunCompleteHandler turns it off on arrival.
        if (movement != null && moveToPosition != transform.position)
        {
            animController.SetRunning(true);
        }

        if (isLocalPlayer)
        {
            // Only the local player's received moves are forwarded to EntityManager listeners.
            EntityManager.Instance.FireLocalMoveReceivedEvent(moveToPosition);
        }

        blockHitReacts = false;
    }

    protected override void HandleDamageEvent(Event e)
    {
        base.HandleDamageEvent(e);

        StartGenericVfx(GenericVfxManager.DamageAction);

        // The hit react plays only when KnockbackResistance is exactly 1 and no skill ready window
        // is open.
        if (characterDataModel.KnockbackResistance == 1 && !blockHitReacts)
        {
            animController.SetHitReact();
        }

        // Local player hit highlights.
        {
            if (isLocalPlayer)
            {
                PerSceneSingleton<VignetteEffectController>.Instance.ExecuteEffect(VignetteEffectController.VignetteEffectStyle.HighlightDamage);
            }
        }

    }

    protected override void HandleKnockbackEvent(Event e)
    {
        base.HandleKnockbackEvent(e);

        Vector3 travelPosition = NetworkStreamUtils.DecodeWorldPosition(e.Position.X, e.Position.Y);
        Vector3 positionDifference = travelPosition - transform.position;
        // Small displacements play a hit react and larger ones a knockback. With a threshold of
        // 1.5, a 1.0-unit push hits and a 2.0-unit push knocks back. With the default 0 no
        // magnitude is below it, so every knockback animates as knockback.
        float threshhold = Model.Instance.GetFloatSetting(Model.Setting.knockbackAnimThreshhold, 0);

        if (positionDifference.magnitude < threshhold)
        {
            animController.SetHitReact();
        }
        else
        {
            animController.SetKnockback();
        }

        blockHitReacts = false;
    }

    protected override void HandleDefeatEvent(Event e)
    {
        base.HandleDefeatEvent(e);

        if (magnetScript != null)
        {
            // With stopColliding set, EntityAcrMagnet makes its collider a trigger and snaps the
            // model onto the entity each FixedUpdate, so the defeated model no longer collides.
            magnetScript.stopColliding = true;
        }
        // Animation is in Late Update. LateUpdate is only called on objects that are on screen.
        // https://docs.unity3d.com/ScriptReference/MonoBehaviour.OnBecameVisible.html

        animController.SetDead(true);
    }

    protected override void HandleDespawnEvent(Event e)
    {
        base.HandleDespawnEvent(e);

        // Local player defeat.
        if (isLocalPlayer)
        {
            if (isDead)
            {
                PerSceneSingleton<VignetteEffectController>.Instance.ExecuteEffect(VignetteEffectController.VignetteEffectStyle.HighlightDefeat);
            }
        }

        if (inputHandler != null)
        {
            // Input subscriptions exist only for the local player; they are dropped when the
            // character despawns.
            inputHandler.unsubscribeFromInputEvents();
        }

        // A null id removes the aiming visuals at once, as in Cleanup.
        HideSkillTargetingArea(null);

        // Enemies may only have a despawn-style stage change. In this case they do not need to execute any processing.
        if ((type == Type.Enemy || type == Type.BossEnemy) && (skinDataModel == null || skinDataModel.StageChangeSkin != null))
        {
            OnSwapComplete();
            return;
        }

        // A dead entity fades out in the ally or enemy style. A living one was swapped out, so it
        // halts in place, plays the swap-out animation and completes the swap.
        if (isDead)
        {
            if (despawnController != null)
            {
                despawnController.Despawn((isPlayerOrAlly ? EntityDespawnController.DespawnStyle.FadeOutAlly : EntityDespawnController.DespawnStyle.FadeOutEnemy),
                    OnDespawnComplete);
            }
            else
            {
                // If this entity, such as Iron Man's bot, does not have a despawn controller, despawn immediately.
                OnDespawnComplete(this.gameObject);
            }

            if (isLocalPlayer)
            {
                Singleton<AnalyticsReporting>.Instance.IncrementNumberCharacterDeaths();
            }
        }
        else
        {
            // GoTo to the current position with 0 halts any move in progress.
            movement.GoTo(transform.position, 0);
            animController.SetSwapOut();
            OnSwapComplete();

            if (isLocalPlayer)
            {
                Singleton<AnalyticsReporting>.Instance.IncrementNumberCharacterSwaps();
            }
        }
    }

    private void HandleMissionEnd(bool didWin)
    {
        // Enemies ignore mission end; players and allies stop in place and play the victory or
        // failure animation.
        if (!isPlayerOrAlly)
        {
            return;
        }

        movement.GoTo(transform.position, 0);

        if (didWin)
        {
            animController.SetVictory();
        }
        else
        {
            animController.SetFailure();
        }
    }

    protected override void HandleInteractStartEvent(Event e)
    {
        // held in abeyance until further notice
    }

    public void ShowSkillTargetingArea(string skillId, Vector3 origin, Vector3 facing, bool playerHasAimed)
    {
        Skill skill = Model.Instance.Skills[skillId];

        if (targetingArea == null)
        {
            // The condition reduces to playerHasAimed or a zero facing, so an unaimed call with a
            // non-zero facing shows only the sweep.
            if (playerHasAimed || (!playerHasAimed && facing == Vector3.zero))
            {
                targetingArea = PerSceneSingleton<EffectAreaMeshManager>.Instance.CreateAreaEffectMeshGameObjectForSkillAiming(skillId);
                if (EntityManager.disableSkillEffectAreasForTesting)
                {
                    targetingArea.GetComponent<Renderer>().enabled = false;
                }
            }
        }

        if (targetingSweepArea == null)
        {
            // The sweep area is created on the first call and reused on later calls until
            // HideSkillTargetingArea destroys it.
            targetingSweepArea = PerSceneSingleton<EffectAreaMeshManager>.Instance.CreateSkillSweepGameObject(skillId);
            targetingSweepAreaIsFading = false;
            if (EntityManager.disableSkillEffectAreasForTesting)
            {
                targetingSweepArea.GetComponent<Renderer>().enabled = false;
            }
        }
        else
        {
            if (targetingArea != null)
            {
                if (playerHasAimed && targetingSweepArea != null)
                {
                    // Once the player has aimed and both visuals exist, OptionE fades the sweep
                    // out and OptionF swaps in a dimmed material; other aim options leave the
                    // sweep unchanged.
                    if (EntityManager.skillAimMethodOption == EntityManager.SkillAimMethod.OptionE)
                    {
                        // The fading flag starts the fade only once per sweep object, although
                        // this method is called repeatedly while aiming. The flag resets when a
                        // sweep is created or destroyed.
                        if (!targetingSweepAreaIsFading)
                        {
                            targetingSweepAreaIsFading = true;
                            float time = 0.2f;
                            // Reading Renderer.material gives this renderer its own material
                            // instance, so changing _Intensity does not affect other objects that
                            // share the material.
                            Material targetingMaterial = targetingSweepArea.GetComponent<MeshRenderer>().material;
                            if (targetingMaterial != null)
                            {
                                targetingSweepAreaIntensity = targetingMaterial.GetFloat("_Intensity");
                                // Tweens the field from the material's current _Intensity to 0
                                // over 0.2 seconds and copies each step into the material.
                                HOTween.To(this, time,
                                    new TweenParms()
                                    .Prop("targetingSweepAreaIntensity", 0f)
                                    .Ease(EaseType.Linear)
                                    .OnUpdate(
                                        delegate (TweenEvent parameters)
                                        {
                                            targetingMaterial.SetFloat("_Intensity", targetingSweepAreaIntensity);
                                        })
                                    .OnComplete(
                                        delegate ()
                                        {
                                            // this != null uses Unity's destroyed-object
                                            // comparison, so a tween that completes after the
                                            // entity is destroyed does nothing.
                                            if (this != null && targetingSweepArea != null)
                                            {
                                                targetingSweepArea.SetActive(false);
                                            }
                                        }));
                            }
                            else
                            {
                                targetingSweepArea.SetActive(false);
                            }
                        }
                    }
                    else if (EntityManager.skillAimMethodOption == EntityManager.SkillAimMethod.OptionF)
                    {
                        targetingSweepArea.GetComponent<MeshRenderer>().material = PerSceneSingleton<EffectAreaMeshManager>.Instance.playerAreaOfEffectSkillSweepDimmedMaterial;
                    }
                }
            }
        }

        if (targetingArea != null)
        {
            // Example: origin (0,0,0), facing (0,0,1) and StepInDistance 3 place the area at
            // (0,0,3).
            targetingArea.transform.position = origin + facing * (float)skill.StepInDistance;
            // A zero facing gives no direction, so the entity's forward is used instead.
            targetingArea.transform.forward = (facing == Vector3.zero ? transform.forward : facing);
        }
        targetingSweepArea.transform.position = origin;
    }

    public void HideSkillTargetingArea(string skillId)
    {
        if (targetingArea != null)
        {
            // A null skill id removes the area at once. A real id keeps it for the skill's
            // activation time and fades it through DestroyTargetingAreaDelayed, while the sweep
            // area below is destroyed immediately.
            if (skillId == null)
            {
                Destroy(targetingArea);
                targetingArea = null;
            }
            else
            {
                StartCoroutine(DestroyTargetingAreaDelayed(skillId));
            }
        }
        if (targetingSweepArea != null)
        {
            Destroy(targetingSweepArea);
            targetingSweepArea = null;
            targetingSweepAreaIsFading = false;
        }
    }

    private IEnumerator DestroyTargetingAreaDelayed(string skillId)
    {
        float activationTime = Model.Instance.Skills[skillId].ActivationTime / 1000f;

        // Adjust the max fadeout time for short activationTime skills
        // otherwise the fadeOutTime is too long and skill aiming cursor
        // disappears quickly for skills with short activationTime
        float fadeOutTime = 0.5f * activationTime;
        //Arbitrary number hardcoded
        if (fadeOutTime >= 0.2f)
        {
            fadeOutTime = 0.2f;
        }
        // Example: ActivationTime 1000 gives 1 second, and half of that, 0.5, is capped to 0.2, so
        // the area holds 0.8 then fades for 0.2. ActivationTime 200 gives 0.1 hold and 0.1 fade.
        // Hold plus fade always equals the activation time.
        float holdTime = activationTime - fadeOutTime;
        yield return new WaitForSeconds(holdTime);
        // Checked again after the wait, because HideSkillTargetingArea(null) may have destroyed
        // the area meanwhile.
        if (targetingArea != null)
        {
            Material targetingMaterial = targetingArea.GetComponent<MeshRenderer>().material;
            if (targetingMaterial != null)
            {
                targetingAreaIntensity = targetingMaterial.GetFloat("_Intensity");
                HOTween.To(this, fadeOutTime,
                    new TweenParms()
                    .Prop("targetingAreaIntensity", 0f)
                    .Ease(EaseType.Linear)
                    .OnUpdate(
                        delegate (TweenEvent parameters)
                        {
                            targetingMaterial.SetFloat("_Intensity", targetingAreaIntensity);
                        })
                    .OnComplete(
                        delegate ()
                        {
                            if (this != null && targetingArea != null)
                            {
                                targetingArea.SetActive(false);
                            }
                        }));
            }
        }
        yield return new WaitForSeconds(fadeOutTime);
        if (targetingArea != null)
        {
            // Destroyed only after the fade has had its full time.
            Destroy(targetingArea);
            targetingArea = null;
        }
    }

    private void Shake(float durationSeconds, float magnitude)
    {
        if (isLocalPlayer)
        {
            // The Shaker is added on the first call, and its duration and magnitude keep that
            // call's values; later calls only trigger ShakeIt.
            Shaker shaker = GetComponent<Shaker>();
            if (shaker == null)
            {
                shaker = gameObject.AddComponent<Shaker>();
                shaker.target = Camera.main.transform;
                shaker.durationSeconds = durationSeconds;
                shaker.magnitude = magnitude;
            }
            shaker.ShakeIt();
        }
    }

    /// <summary>
    /// Create a useful debug visualization that tracks our intended destination
    /// while the entity is running. It's normal for this object to lag visibly
    /// behind the entity when remote.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    private void CreateDebugMarkers()
    {
        // The Conditional attribute strips calls to this method from builds without UNITY_EDITOR;
        // the marker is green for the local player and red otherwise.
        if (EntityManager.Instance.debugShowMoveMarkers)
        {
            debugPositionMarker = GameObject.CreatePrimitive(PrimitiveType.Cube);
            debugPositionMarker.name = name + "_dest";
            debugPositionMarker.renderer.material.color = isLocalPlayer ? Color.green : Color.red;
            debugPositionMarker.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            if (isLocalPlayer)
            {
                desyncDebug = gameObject.AddComponent<EntityDesyncDebug>();
            }
        }
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    private void DestroyDebugMarkers()
    {
        if (debugPositionMarker != null)
            Destroy(debugPositionMarker);
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public void UpdateIntentMarker(Vector3 position)
    {
        if (debugPositionMarker != null)
        {
            debugPositionMarker.transform.position = position;
            // The grey line from entity to intended position stays drawn for one second.
            Debug.DrawLine(transform.position, position, Color.grey, 1f);
        }
    }
}
