/*
 * Base component for networked entities: it takes server events, drops out-of-order ones per event
 * group, and dispatches the rest to overridable handlers that drive movement, stamina, skill
 * effects and target selection. Awake registers the handlers and finds the sibling EntityStats and
 * EntityMovementController, and Initialize then sets ids and stamina. A model arrives either from
 * a prefab (OnPrefabInstantiated, which runs InitModel) or from a pool (EntityModelInstantiated);
 * both end in OnModelDelivered, which raises ModelLoaded. Skill casts run in two steps:
 * InitiateSkill sets facing and starts a ready-time coroutine, and ActivateSkill places persistent
 * effects, applies followthrough movement and raises SkillActivated. Stamina changes go out
 * through StaminaChanged, and LateUpdate periodically tells TargetIndicatorManager when the
 * entity's renderers enter or leave the screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TaltaDor.DataModel;
using TaltaDor.Game;
using BridaFen;
using Holoville.HOTween;

public abstract class IntentEntity : UnityEngine.MonoBehaviour {
    /// <summary>
    /// Drives isLocalPlayer, isPlayerOrAlly, playerId and isPlayerTarget; Initialize resets it to
    /// None, and only this class or subclasses can assign it.
    /// </summary>
    public enum Type {
        None,
        LocalPlayer,
        Ally,
        Enemy,
        BossEnemy,
        Interactive,
    }

    public delegate void StaminaChangedDelegate ( IntentEntity sender, float oldValue, float newValue, float maxValue );

    public delegate void DefeatedDelegate(IntentEntity sender);

    public delegate void SkillActivatedDelegate(IntentEntity sender, Skill skill);

    public delegate void ModelLoadedDelegate(UnityEngine.Transform modelRoot);

    /// <summary>
    /// These two events start with an empty handler so they can be raised without a null check,
    /// unlike StaminaChanged and Defeated, which are checked before every raise.
    /// </summary>
    public event SkillActivatedDelegate SkillActivated = delegate(IntentEntity a, Skill b) { };
    public event ModelLoadedDelegate ModelLoaded = delegate(UnityEngine.Transform a) { };

    public Type type { get; protected set; }
    public bool isLocalPlayer {
        get {
            return type == Type.LocalPlayer;
        }
    }

    public bool isPlayerOrAlly {
        get {
            return type == Type.LocalPlayer || type == Type.Ally;
        }
    }

    public short entityId { get; private set; }     // the entity id unique to the session
    public string ownerId { get; protected set; }   // the id unique to the player who controls this entity
    public string typeId { get; private set; }     // id of type in intentDb, provided by server

    public virtual bool needsHud {
        get {
            return true;
        }
    }

    /// <summary>
    /// Maps each EventType to its handler; filled in Awake and read by HandleEvent.
    /// </summary>
    private readonly ServerEventProcessor eventProcessor = new ServerEventProcessor();

    public event StaminaChangedDelegate StaminaChanged;
    public event DefeatedDelegate Defeated;

    private bool isSelected = false;    //Indicate whether this entity is currently selected

    protected EntityMovementController movement;
    private EntityStats stats;  // entity statbag

    /// <summary>
    /// CheckDesync treats a gap between local and server position larger than this distance as a
    /// desync.
    /// </summary>
    private float maxDesyncTolerance = 1.6f;
    protected EntityDesyncDebug desyncDebug;

    protected EntityDespawnController despawnController;

    protected UnityEngine.Vector3 targetFacing = UnityEngine.Vector3.zero;
    /// <summary>
    /// When true, a detected desync snaps the transform straight to the server position instead of
    /// only logging.
    /// </summary>
    private bool useStrictServerPosition = false;

    /// <summary>
    /// Set by HandleDespawnEvent when stamina falls to 0 and added to the old value in
    /// HandleDamageEvent, so a later damage event still reports the stamina held before the
    /// despawn.
    /// </summary>
    private float despawnDamage = 0f;   // stamina the entity had left when it despawned
    /// <summary>
    /// Overwritten by every damage event: its effect value when one is present, otherwise 1.
    /// </summary>
    public float lastDamageMult = 1.0f;

    // Keep track of highest sequence number received for each event group
    enum SequenceType {
        MovementGroup,
        Damage
    }
    /// <summary>
    /// Highest sequence number accepted so far for each group; HandleEvent drops events that are
    /// not newer than it.
    /// </summary>
    private readonly Dictionary<SequenceType, SequenceNumber> highestSequence = new Dictionary<SequenceType, SequenceNumber>();

    /// <summary>
    /// Entity id of the current target, with -1 meaning none.
    /// </summary>
    protected short overrideTargetId = -1;

    /// <summary>
    /// Move, Knockback, InitiateSkill and ActivateSkill share one ordering, so an older event of
    /// any of them is dropped once a newer one of another was accepted; Damage is ordered on its
    /// own, and event types missing here skip the sequence check.
    /// </summary>
    private static readonly Dictionary<EventType, SequenceType> sequenceTypeLookup = new Dictionary<EventType, SequenceType> {
        { EventType.Move, SequenceType.MovementGroup },
        { EventType.Knockback, SequenceType.MovementGroup },
        { EventType.InitiateSkill, SequenceType.MovementGroup },
        { EventType.ActivateSkill, SequenceType.MovementGroup },
        { EventType.Damage, SequenceType.Damage }
    };

    /// <summary>
    /// Created on first trap or glyph activation and parented to the entity root rather than to
    /// this entity, so its effects stay where they were cast; OnDestroy destroys it.
    /// </summary>
    private UnityEngine.GameObject fxContainer = null;

    /// <summary>
    /// Only a local player or ally whose ownerId parses as a long gets a name from GameManager;
    /// every other case returns an empty string.
    /// </summary>
    public virtual string GetName() {
        long id;
        if (playerId != null && long.TryParse(playerId, out id)) {
            return Singleton<GameManager>.Instance.GetAllyName(id);
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns ownerId only for the local player and allies, and null for all other types.
    /// </summary>
    public string playerId {
        get {
            switch (type) {
                case Type.LocalPlayer:
                case Type.Ally:
                    return ownerId;
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Passed to InitModel, which uses it only in the missing shader controller warning.
    /// </summary>
    public virtual string suitId {
        get {
            return string.Empty;
        }
    }

    public UnityEngine.GameObject modelObject { get; protected set; }    // the actual game object containing the entity model

    // this is the first function run by all entities upon creation, but will not have entity type, position, etc. until Initialize is called 
    protected virtual void Awake () {
        // Initialize and isDead use stats without a null check, so an EntityStats component must
        // sit on the same GameObject.
        stats = GetComponent<EntityStats>();
        movement = GetComponent<EntityMovementController>();
        // Event types not registered here are ignored by HandleEvent.
        eventProcessor.AddHandler(EventType.Move, HandleMoveEvent);
        eventProcessor.AddHandler(EventType.Damage, HandleDamageEvent);
        eventProcessor.AddHandler(EventType.Knockback, HandleKnockbackEvent);
        eventProcessor.AddHandler(EventType.Defeat, HandleDefeatEvent);
        eventProcessor.AddHandler(EventType.Despawn, HandleDespawnEvent);
        eventProcessor.AddHandler(EventType.InitiateSkill, HandleInitiateSkillEvent);
        eventProcessor.AddHandler(EventType.ActivateSkill, HandleActivateSkillEvent);
        eventProcessor.AddHandler(EventType.Effect, HandleEffectEvent);
        eventProcessor.AddHandler(EventType.InteractStart, HandleInteractStartEvent);
        eventProcessor.AddHandler(EventType.InteractComplete, HandleInteractCompleteEvent);
    }

    protected virtual void Start() {
        // Each entity gets its own visibility poll interval between 0.1 and 0.15 seconds, so the
        // renderer scans of many entities drift apart across frames.
        _visibilityCheckIntervalSeconds = UnityEngine.Random.Range(0.100f, 0.150f);
    }

    /// <summary>
    /// fxContainer is not a child of this entity, so it has to be destroyed separately.
    /// </summary>
    protected virtual void OnDestroy () {
        Cleanup();
        if (fxContainer != null) {
            UnityEngine.Object.Destroy(fxContainer);
            fxContainer = null;
        }
    }

    /// <summary>
    /// With pooling enabled the model is not destroyed; only this entity's reference to it is
    /// dropped.
    /// </summary>
    public virtual void Cleanup() {
        if (!EntityPoolManager.usePooling)
            UnityEngine.Object.Destroy(modelObject);

        modelObject = null;
        HideSelectedMarker();

        // Make sure there aren't any listeners still attached so we don't keep references alive
        if (StaminaChanged != null) {
            // GetInvocationList returns a separate array, so each handler can be removed while
            // looping over it.
            foreach (Delegate d in StaminaChanged.GetInvocationList()) {
                StaminaChanged -= d as StaminaChangedDelegate;
            }
        }

        if (Defeated != null) {
            foreach (Delegate d in Defeated.GetInvocationList()) {
                Defeated -= d as DefeatedDelegate;
            }
        }
    }

    private bool _isRendererVisible = false;
    private float _lastVisibilityCheckTime = 0f;
    private float _visibilityCheckIntervalSeconds = 0f;
    /// <summary>
    /// The timer counts down by frame time and scans renderers once it reaches zero; with a 0.12 s
    /// interval at 60 fps the scan runs every 8th frame.
    /// </summary>
    protected virtual void LateUpdate() {
        _lastVisibilityCheckTime -= UnityEngine.Time.deltaTime;
        if (_lastVisibilityCheckTime > 0f)
            return;

        _lastVisibilityCheckTime = _visibilityCheckIntervalSeconds;

        var renderers = gameObject.GetComponentsInChildren<UnityEngine.Renderer>();
        var renderersCount = renderers.Length;

        // With no renderers the last known visibility is kept and nothing is sent.
        if (renderersCount == 0)
            return;

        // The entity counts as visible if any renderer is visible, and the manager is told only
        // when that state flips.
        var isVisible = false;
        for (int i = 0; i < renderersCount; ++i) {
            if (renderers[i].isVisible) {
                isVisible = true;
                break;
            }
        }

        if (isVisible) {
            if (!_isRendererVisible) {
                _isRendererVisible = true;
                TargetIndicatorManager.Instance.NowOnScreen(this);
            }
        } else {
            if (_isRendererVisible) {
                _isRendererVisible = false;
                TargetIndicatorManager.Instance.NowOffScreen(this);
            }
        }
    }

    // initialize all necessary data for the entity
    public virtual void Initialize ( short _entityId, string _typeId, string _ownerId, int stamina, int maxStamina ) {
        entityId = _entityId;
        ownerId = _ownerId;
        typeId = _typeId;

        stats.SetStat(EntityStatId.Stamina, stamina, maxStamina);
        type = Type.None;
    }

    // setup all components that come with each prefab/model (blobshadow, etc)
    public static void InitModel ( UnityEngine.GameObject entityModelObject, string assetPath ) {
        // setup blubby shadow
        if (!EntityManager.disableEntityBlobShadowForTesting) {
            UnityEngine.GameObject shadow = UnityEngine.Object.Instantiate(EntityManager.Instance.blobShadowPrefab) as UnityEngine.GameObject;
            shadow.transform.parent = entityModelObject.transform;
            BlobShadow script = entityModelObject.AddComponent<BlobShadow>();
            script.shadowObject = shadow;
        }

        entityModelObject.AddComponent<CharacterAffinityOverlay>();

        // Add a model despawn controller
        entityModelObject.AddComponent<EntityDespawnController>();

        // add acr magnet script (glow effect near powerups & gumballs)
        if (entityModelObject.GetComponentInChildren<DestructibleStates>() == null) {
            EntityAcrMagnet acrMagnet = entityModelObject.AddComponent<EntityAcrMagnet>();

            EffectAreaOverlay effectOverlay = entityModelObject.AddComponent<EffectAreaOverlay>();

            CharacterShaderController shaderController = entityModelObject.GetComponent<CharacterShaderController>();
            if (shaderController) {
                shaderController.SetEnvironmentLightmap();
            }
            else {
                Log.Warning("Prefab setup error: {0} has no character shader controller component", assetPath);
            }
        }
    }

    //Used to reset the state of the object for pooling purposes
    public static void OnModelRecycled(UnityEngine.GameObject entityModelObject) {
        UnityEngine.Animator[] animators = entityModelObject.GetComponentsInChildren<UnityEngine.Animator>();

        foreach (UnityEngine.Animator animator in animators) {
            animator.cullingMode = UnityEngine.AnimatorCullingMode.CullUpdateTransforms;
        }

        UnityEngine.Rigidbody rigidBody = entityModelObject.GetComponent<UnityEngine.Rigidbody>();
        rigidBody.isKinematic = true;
        rigidBody.detectCollisions = false;

        EntityAcrMagnet magnetScript = entityModelObject.GetComponent<EntityAcrMagnet>();
        if (magnetScript != null) {
            magnetScript.enabled = false;
        }

        CharacterAffinityOverlay caof = entityModelObject.GetComponent<CharacterAffinityOverlay>();
        if (caof != null) {
            caof.HideSelectedEntityOverlayEffect();
        }
    }

    /// <summary>
    /// When no model is set, the first Collider found in this object or its children becomes the
    /// model, then the first MeshRenderer; if neither exists the error is logged and ModelLoaded is
    /// not raised.
    /// </summary>
    public virtual void OnPrefabInstantiated()
    {       
        if (modelObject == null)
        {
            UnityEngine.Collider modelCollider = GetComponentInChildren<UnityEngine.Collider>();
            modelObject = modelCollider != null ? modelCollider.gameObject : null;
            if (modelObject == null)
            {
                UnityEngine.MeshRenderer modelRenderer = GetComponentInChildren<UnityEngine.MeshRenderer>();
                modelObject = modelRenderer != null ? modelRenderer.gameObject : null;
                if (modelObject == null)
                {
                    Log.Error("No Collider or MeshRenderer found for entity {0}; typeId: {1}", entityId, typeId);
                    return;
                }
            }
        }

        InitModel(modelObject, suitId);
        OnModelDelivered();
    }

    /// <summary>
    /// Takes a model from the pool and, unlike OnPrefabInstantiated, does not run InitModel on it.
    /// </summary>
    public void EntityModelInstantiated(UnityEngine.GameObject pooledModelObject)
    {
        modelObject = pooledModelObject;
        OnModelDelivered();
    }

    /// <summary>
    /// GetComponent returns null if the model has no EntityDespawnController; InitModel adds one on
    /// the prefab path.
    /// </summary>
    protected virtual void OnModelDelivered()
    {
       
        despawnController = modelObject.GetComponent<EntityDespawnController>();

        ModelLoaded(modelObject.transform);
    }

    /// <summary>
    /// An entity with no Stamina stat reads 0 and therefore counts as dead.
    /// </summary>
    public bool isDead {
        get {
            return stats.GetStat(EntityStatId.Stamina) <= 0;
        }
    }

    public float GetStat(EntityStatId stat) {
        return stats.GetStat(stat);
    }

    public float GetMaxStat(EntityStatId stat) {
        return stats.GetStatMaximum(stat);
    }

    // Fire the StaminaChanged event to update the player's HUD. This is called for local entities after all other entities are created, because the local entity is created last at the start of a level.
    public virtual void SendInitialHealthUpdate ()
    {
        if ( StaminaChanged != null ) {
            // Old and new values are both the current stamina, so listeners receive a snapshot
            // rather than a change.
            StaminaChanged(this, GetStat(EntityStatId.Stamina), GetStat(EntityStatId.Stamina), GetMaxStat(EntityStatId.Stamina));
        }
    }

    // Force a manual health update. This is used in case of health regeneration, where the client doesn't know about the change.
    public void ForceHealthUpdate ( float oldVal, float newVal, float maxVal ) {
        if ( StaminaChanged != null ) {
            StaminaChanged(this, oldVal, newVal, maxVal);
        }
    }

    /// <summary>
    /// Snapshots only feed the desync check and never move the entity.
    /// </summary>
    public void OnWorldSnapShot ( TaltaDor.Game.Entity snapshot ) {
        UnityEngine.Vector3 checkPos = NetworkStreamUtils.DecodeWorldPosition(snapshot.Position.X, snapshot.Position.Y);
        CheckDesync(checkPos);
    }

    public virtual void HandleEvent ( Event e, SequenceNumber sequenceNumber ) {
        Assert.True(e.EntityId == entityId, string.Format("Event {0} sent to entity {1} was for entity {2}", e.Type, entityId, e.EntityId));

        // Track highest received sequence
        SequenceType sequenceType;
        // Events without a sequence number, or of a type outside sequenceTypeLookup, skip ordering
        // entirely.
        if ( sequenceNumber != null && sequenceTypeLookup.TryGetValue(e.Type, out sequenceType) ) {
            SequenceNumber highestSeq;
            // An event is accepted when it is the first in its group, is newer than the highest
            // accepted, or has the same value and receive time as the highest; after Move 12 is
            // accepted, an InitiateSkill numbered 11 is dropped.
            if ( !highestSequence.TryGetValue(sequenceType, out highestSeq)
                || highestSeq < sequenceNumber || ( highestSeq.Value == sequenceNumber.Value && highestSeq.receivedTimestamp == sequenceNumber.receivedTimestamp ) ) {
                highestSequence[sequenceType] = sequenceNumber;
            }
            else {
                Log.Warning("Entity {3} Received out-of-order sequence {0} for event {1} (last received: {2})", sequenceNumber.Value, e.Type, highestSeq.Value, entityId);
                return; // ignore submitted sequence number
            }
        }

        if ( desyncDebug != null ) {
            desyncDebug.LogEvent(e);
        }

        // Every processed event, damage included, cancels a pending ready-time coroutine, which is
        // started by name so that this name-based stop can find it.
        StopCoroutine("AwaitSkillReadyTime"); // just to be safe
        if ( eventProcessor.HasHandler(e.Type) ) {
            eventProcessor.GetHandler(e.Type)(e);
        }
    }

    /// <summary>
    /// Travel time is distance divided by the event speed, so 6 units at speed 3 takes 2 seconds;
    /// being already at the target skips both the move and the LookRotation on a zero vector.
    /// </summary>
    protected virtual void HandleMoveEvent ( Event e ) {
        UnityEngine.Vector3 target = NetworkStreamUtils.DecodeWorldPosition(e.Position.X, e.Position.Y);
        if ( movement != null && target != transform.position ) {
            float duration = UnityEngine.Vector3.Distance(target, transform.position) / e.Speed;
            movement.GoTo(target, duration);
            UnityEngine.Quaternion rotation = UnityEngine.Quaternion.LookRotation(target - transform.position);
            movement.RotateTo(rotation, 0.2f);
        }
    }

    /// <summary>
    /// The reported old value includes despawnDamage; with 30 stamina, a despawn to 0 and then a
    /// damage event to 0, listeners receive old 30, new 0.
    /// </summary>
    protected virtual void HandleDamageEvent(Event e) {
        float oldVal = stats.GetStat(EntityStatId.Stamina);
        float argOldVal = oldVal + despawnDamage;
        int newVal = e.Stamina;
        int maxVal = e.MaxStamina;
        
        // note: entity stamina is now updated when skills are activated; this event occurs *after* a skill's killing blow lands

        stats.SetStat(EntityStatId.Stamina, newVal, maxVal);

        // The effect value is only used when the event marks it as set.
        lastDamageMult = e.__isset.effectValue ? (float)e.EffectValue : 1f;
        
        // Whenever something hits us, fire off the StaminaChanged event regardless of whether or not the value actually changed
        if ( StaminaChanged != null ) {
            StaminaChanged(this, argOldVal, newVal, maxVal);
        }
    }

    /// <summary>
    /// Effect types other than Heal, Stun and BuffAttack are ignored.
    /// </summary>
    protected void HandleEffectEvent(Event e) {
            switch (e.EffectType) {
            case EffectType.Heal:
                StartGenericVfx(GenericVfxManager.HealEffect);
                break;
            case EffectType.Stun:
                // A zero-duration move to the current position replaces any movement in progress.
                movement.GoTo(transform.position, 0.0f); // freeze in place to cancel anything else
                StartGenericVfx(GenericVfxManager.StunEffect);
                break;
            case EffectType.BuffAttack: {
                // Any value of 0 or below shows the debuff effect.
                if (e.EffectValue > 0) {
                    StartGenericVfx(GenericVfxManager.BuffEffect);
                } else {
                    StartGenericVfx(GenericVfxManager.DebuffEffect);
                }
            }
                break;
        }
    }

    /// <summary>
    /// Knockback time is distance over 10, so a 3-unit push lasts 0.3 s; the entity then faces
    /// against the push direction, but only when it moved more than 0.1 units, which keeps
    /// LookRotation off a near-zero vector.
    /// </summary>
    protected virtual void HandleKnockbackEvent ( Event e ) {
        ClearInteractiveTarget();

        UnityEngine.Vector3 target = NetworkStreamUtils.DecodeWorldPosition(e.Position.X, e.Position.Y);
        UnityEngine.Vector3 delta = target - transform.position;
        float duration = delta.magnitude / 10;
        movement.GoTo(target, duration, EaseType.EaseOutCirc);

        if ( delta.magnitude > 0.1f ) {
            UnityEngine.Vector3 dir = delta.normalized;
            movement.RotateTo(UnityEngine.Quaternion.LookRotation(-dir), 0.1f);
        }
    }

    /// <summary>
    /// Listeners are told stamina is 0 of 1 while the stamina stat itself is left unchanged;
    /// Defeated fires after the defeat effect starts, and the target is cleared last.
    /// </summary>
    protected virtual void HandleDefeatEvent ( Event e ) {
        if ( StaminaChanged != null ) {
            StaminaChanged(this, 0, 0, 1);
        }

        StartGenericVfx(GenericVfxManager.DefeatAction);

        if ( Defeated != null ) {
            Defeated(this);
        }

        ClearOverrideTarget();
    }

    /// <summary>
    /// Stamina is only updated when the entity still had some; the one-argument SetStat keeps the
    /// stored maximum, and a drop to exactly 0 records the prior value in despawnDamage for
    /// HandleDamageEvent.
    /// </summary>
    protected virtual void HandleDespawnEvent(Event e) {     //There are several events that will trigger this. 
        float oldVal = stats.GetStat(EntityStatId.Stamina);

        if (oldVal > 0) { 
            int newVal = e.Stamina;
            stats.SetStat(EntityStatId.Stamina, newVal);
            if (StaminaChanged != null) {
                StaminaChanged(this, oldVal, newVal, stats.GetStatMaximum(EntityStatId.Stamina));
            }
            if (newVal == 0) {
                despawnDamage = oldVal; //How much damage did this entity take before despawning
            }
        }

        HideSelectedMarker();

        ClearOverrideTarget();
    }

    // We can't call Destroy directly from SpecialEffect, so do it here instead
    protected void OnDespawnComplete ( UnityEngine.GameObject despawner ) {
        Singleton<SpecialEffectManager>.Instance.DetachSpecialEffect(modelObject);
        EntityManager.Instance.DestroyEntity(this, true);
    }

    /// <summary>
    /// Same teardown as OnDespawnComplete: effects are detached from the model before EntityManager
    /// destroys the entity.
    /// </summary>
    protected void OnSwapComplete () {
        Singleton<SpecialEffectManager>.Instance.DetachSpecialEffect(modelObject);
        EntityManager.Instance.DestroyEntity(this, true);
    }

    /// <summary>
    /// Facing is chosen in order: from the server cast position to the target, from the current
    /// visual position to the target, then toward the override target's model; Vector3.up marks
    /// that no facing was found and is checked later by the rotation, step-in and effect code.
    /// </summary>
    protected virtual void HandleInitiateSkillEvent ( Event e ) {
        UnityEngine.Vector3 engageTarget = NetworkStreamUtils.DecodeWorldPosition(e.Target.X, e.Target.Y);
        UnityEngine.Vector3 toEngageTarget = engageTarget - NetworkStreamUtils.DecodeWorldPosition(e.Position.X, e.Position.Y);
        UnityEngine.Vector3 toVisualTarget = engageTarget - transform.position;

        // If we dont see an initiate skill due to dropped packet, just don't face in that dir
        targetFacing = UnityEngine.Vector3.up; // Fake null
        const float EPSILON = 0.01f;
        if ( toEngageTarget.magnitude > EPSILON ) {
            targetFacing = toEngageTarget.normalized;
        }
        else if ( toVisualTarget.magnitude > EPSILON ) {
            targetFacing = toVisualTarget.normalized;
        }
        else if ( overrideTargetId != -1 ) {
            IntentEntity target = EntityManager.Instance.GetEntity(overrideTargetId);
            if ( target != null ) {
                targetFacing = ( target.modelObject.transform.position - modelObject.transform.position ).normalized;
            }
        }

        // always move and cast
        movement.GoTo(NetworkStreamUtils.DecodeWorldPosition(e.Position.X, e.Position.Y), 0.5f);

        // rotate toward target direction
        if ( targetFacing != UnityEngine.Vector3.up ) {
            movement.RotateTo(UnityEngine.Quaternion.LookRotation(targetFacing), 0.1f);
        }

        StartCoroutine("AwaitSkillReadyTime", e);
    }

    /// <summary>
    /// Skill times are in milliseconds, so a ReadyTime of 250 waits 0.25 s; with no ready time the
    /// body runs straight away inside StartCoroutine.
    /// </summary>
    IEnumerator AwaitSkillReadyTime ( Event e ) {
        Skill skill = Model.Instance.Skills[e.SkillId];
        UnityEngine.Vector3 destination = NetworkStreamUtils.DecodeWorldPosition(e.Target.X, e.Target.Y);
        if ( skill.ReadyTime > 0 ) {
            yield return new UnityEngine.WaitForSeconds(skill.ReadyTime / 1000f);
        }
        // we're approximating step in right now
        if ( skill.StepInDistance != 0 && targetFacing != UnityEngine.Vector3.up ) {
            movement.GoTo(destination, skill.ActivationTime / 1000f, EaseType.Linear);
        }

        // Only Normal skills play their effect here; traps, glyphs and auras are handled in
        // HandleActivateSkillEvent.
        if ( skill.PersistType == PersistType.Normal ) {
            PlaySkillVFX(skill);
        }
        OnSkillReadyTime(skill);
    }

    /// <summary>
    /// Needs a model and a non-empty effect path; for players and allies the skin of typeId gives
    /// the character id, and auto-attack effects of that character are marked interruptible.
    /// </summary>
    private void PlaySkillVFX(Skill skill) {
        if (modelObject != null && !string.IsNullOrEmpty(skill.Vfx)) {
            if (SpecialEffectManager.useAssetBundles) {
                // auto attacks are marked as interruptible
                bool shouldInterrupt = false;
                if (isPlayerOrAlly) {
                    string characterId = Singleton<SessionManager>.Instance.DataModel.Skins[typeId].CharacterId;
                    if (SkillManager.IsAutoAttack(characterId, skill.SkillId)) {
                        shouldInterrupt = true;
                    }
                }

                SpecialEffect vfx = Singleton<SpecialEffectManager>.Instance.StartSpecialEffectWithAssetPath(modelObject, skill.Vfx, 
                    isLocalPlayer, false, targetFacing != UnityEngine.Vector3.up ? targetFacing : UnityEngine.Vector3.zero);
                
                if (vfx != null && shouldInterrupt) {
                    vfx.SetInterruptible();
                }
            } else {
                Log.Error("Error: SpecialEffectManager.useAssetBundles is not set to true!");
            }
        }
    }

    protected virtual void OnSkillReadyTime(Skill skill) {
        // default does nothing, override if you need a hook to know when the skill is ready to activate
    }

    /// <summary>
    /// The server position at activation is checked for desync before anything moves.
    /// </summary>
    protected virtual void HandleActivateSkillEvent ( Event e ) {
        Skill skill = Model.Instance.Skills[e.SkillId];
        UnityEngine.Vector3 activateTarget = NetworkStreamUtils.DecodeWorldPosition(e.Target.X, e.Target.Y);
        UnityEngine.Vector3 currentPos = NetworkStreamUtils.DecodeWorldPosition(e.Position.X, e.Position.Y);
        float distanceMoved = ( activateTarget - currentPos ).magnitude;

        CheckDesync(currentPos);

        // Traps and glyphs play in the shared world container placed at the cast position, facing
        // the target when it is more than 0.01 units away.
        if ( skill.PersistType == PersistType.Trap || skill.PersistType == PersistType.Glyph ) {
            if ( fxContainer == null ) {
                fxContainer = new UnityEngine.GameObject();
                fxContainer.transform.parent = EntityManager.Instance.entityRoot.transform;
            }
            fxContainer.transform.position = currentPos;
            fxContainer.transform.forward = distanceMoved > 0.01 ? ( activateTarget - currentPos ).normalized : UnityEngine.Vector3.zero;
            Singleton<SpecialEffectManager>.Instance.StartSpecialEffectAtPosition(fxContainer, skill.Vfx, new UnityEngine.Vector3(), new UnityEngine.Vector3());
        }
        else if ( skill.PersistType == PersistType.Aura || skill.ActivationTime + skill.ReadyTime == 0 ) { // if there's no activation time or ready time that means we didn't play VFX. Do it now.
            PlaySkillVFX(skill);
        }

        // Followthrough time is distance over FollowthroughSpeed, with distance measured from the
        // server position, so 4 units at speed 8 takes 0.5 s.
        if ( skill.FollowthroughDistance != 0 ) {
            movement.GoTo(activateTarget, distanceMoved / skill.FollowthroughSpeed, EaseType.Linear);
            movement.RotateTo(UnityEngine.Quaternion.LookRotation(activateTarget - transform.position), 0.1f);
        }

        SkillActivated(this, skill);
    }

    protected virtual void HandleInteractStartEvent(Event e) {
    }

    /// <summary>
    /// The override target is cleared only when it points at the interactive that finished.
    /// </summary>
    protected virtual void HandleInteractCompleteEvent(Event e) {
        if (overrideTargetId == e.InteractiveId) {
            ClearOverrideTarget();
        }
    }

    public virtual float GetSpeed ( ) {
        return 0;
    }

    /// <summary>
    /// Nothing happens within tolerance; beyond it the entity snaps only in strict mode, and the
    /// warning and log dump appear only when desync debugging is attached.
    /// </summary>
    protected void CheckDesync ( UnityEngine.Vector3 checkPos ) {
        float err = UnityEngine.Vector3.Distance(transform.position, checkPos);
        if (err > maxDesyncTolerance) {
            // just move without lerping
            if (useStrictServerPosition) {
                transform.position = checkPos;
            }
            // Desync Debug
            if ( desyncDebug != null ) {
                Log.Warning("entity {0} owner {1} desync warning ({2} units) from snapshot: {3}", name, ownerId, err, checkPos.ToString());
                desyncDebug.DumpLog();
            }
        }
    }

    /// <summary>
    /// EntityManager has a single marker, so parenting it here at the local origin takes it off any
    /// other entity; isSelected is set even when no marker exists.
    /// </summary>
    public void ShowSelectedMarker() {
        isSelected = true;

        if (EntityManager.Instance.selectedMarker != null) {
            EntityManager.Instance.selectedMarker.SetActive(true);
            EntityManager.Instance.selectedMarker.transform.parent = transform;

            EntityManager.Instance.selectedMarker.transform.localPosition = UnityEngine.Vector3.zero;
        }

        if (modelObject != null) {
            CharacterAffinityOverlay caof = modelObject.GetComponent<CharacterAffinityOverlay>();

            if (caof != null) {
                caof.ShowSelectedEntityOverlayEffect();
            }
        }
    }

    public void HideSelectedMarker() {
        // Only the entity marked selected moves the shared marker away, so a hide call on any
        // other entity leaves it where it is.
        if (!isSelected) {

		return;
        }

        isSelected = false;
        
        // Hide selected marker effect

        if (EntityManager.Instance.selectedMarker != null) {
            EntityManager.Instance.selectedMarker.transform.parent = EntityManager.Instance.transform; //This serves two purposes, 1: detatches the indicator so it doesn't turn off by accident, and 2: this keeps it from looking for the existing parent when SetActive(true) is called
            EntityManager.Instance.selectedMarker.SetActive(false);
        }

         if (modelObject != null) {
            CharacterAffinityOverlay caof = modelObject.GetComponent<CharacterAffinityOverlay>();

            if (caof != null) {
                caof.HideSelectedEntityOverlayEffect();
            }
        }
    }
    /// <summary>
    /// The previous target's marker is hidden before the new id is stored.
    /// </summary>
    public void SetOverrideTarget ( short entityId ) {
        ClearOverrideTarget();
        overrideTargetId = entityId;
    }

    public short GetOverrideTarget ( ) {
        return overrideTargetId;
    }

    public void ClearOverrideTarget ( ) {
        IntentEntity target = EntityManager.Instance.GetEntity(overrideTargetId);
        if ( target != null ) {
            target.HideSelectedMarker();
        }

        // Hides the marker on the current target, if it exists, and then resets the id to none.
        overrideTargetId = -1; //Don't clear the input target, because this is also invoked on defeat
    }

    /// <summary>
    /// Compares the exact type, so subclasses of InteractiveEntity are not matched.
    /// </summary>
    public void ClearInteractiveTarget ( ) {
        IntentEntity target = EntityManager.Instance.GetEntity(overrideTargetId);
        if ( target != null && target.GetType() == typeof(InteractiveEntity) ) {
            ClearOverrideTarget();
        }
    }

    // These methods control the visual FX during gameplay
    public void StartGenericVfx ( string actionId ) {
        StartGenericVfx(actionId, false);
    }
    /// <summary>
    /// Effects are skipped when none exists for this action; at most one instance per action id is
    /// tracked, so a running one is stopped before the new one is stored.
    /// </summary>
    public void StartGenericVfx(string actionId, bool isPersistent) {
        // Check to see if the visual exists before attempting to activate it
        if (!Singleton<SpecialEffectManager>.Instance.HasGenericSpecialEffect(this, actionId)) {
            return;
        }

        SpecialEffect currentEffect;
        _activeVfx.TryGetValue(actionId, out currentEffect);
        if (currentEffect != null) {
            // Stop previous one
            StopGenericVfx(actionId);
        }

        var vfx = Singleton<SpecialEffectManager>.Instance.StartGenericSpecialEffect(this, actionId, isPersistent);
        _activeVfx[actionId] = vfx;
    }

    /// <summary>
    /// The entry is set to null rather than removed, and later lookups treat null the same as no
    /// effect.
    /// </summary>
    public void StopGenericVfx(string actionId) {
        SpecialEffect currentEffect;
        _activeVfx.TryGetValue(actionId, out currentEffect);
        if (currentEffect == null) {
            return;
        }

        // Stop immediately and allow it to be played back again on demand
        currentEffect.StopPersistentEffect();
        _activeVfx[actionId] = null;
    }

    /// <summary>
    /// Latest effect instance per action id, or null once it has been stopped.
    /// </summary>
    private readonly Dictionary<string, SpecialEffect> _activeVfx = new Dictionary<string, SpecialEffect>();

    // Most entities are just enemies, but you can overwrite this as needed for boss enemies or specific enemy types like summoned pets
    public virtual bool isPlayerTarget ( CharacterEntity playerEntity ) {
        return type == Type.Enemy || type == Type.BossEnemy;
    }
}
