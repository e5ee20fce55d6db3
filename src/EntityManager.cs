using System.Collections.Generic;
using UnityEngine;
using TaltaDor.DataModel;

/// <summary>
/// The mission's entities by their session id: spawns them from the type id the server names (a
/// character skin, a destructible or an interactive), loads their models, and removes them again.
/// The scene holds one; Instance is null until it wakes.
/// </summary>
public class EntityManager : MonoBehaviour
{
    public enum SkillAimMethod
    {
        OptionD,
        OptionE,
        OptionF,
    }

    public static SkillAimMethod skillAimMethodOption = SkillAimMethod.OptionE;
    public static bool useLatencyMasking = true;
    public static bool debugShowAutoAttackVolumes = false;
    public static bool disableEntityBlobShadowForTesting = false;
    public static bool disableSkillEffectAreasForTesting = false;

    public static EntityManager Instance { get; private set; }

    // Inspector binding
    public GameObject entityRoot;
    public GameObject selectedMarker;
    public GameObject blobShadowPrefab;
    public GameObject debugCoordVisualizer;
    public bool debugShowMoveMarkers;
    public bool debugNoAcr;

    public delegate void EntityDelegate(short entityId, IntentEntity entity);
    public event EntityDelegate EntityCreated = delegate { };
    public event EntityDelegate EntityDestroyed = delegate { };

    public delegate void LocalMoveReceivedDelegate(Vector3 position);
    public event LocalMoveReceivedDelegate LocalMoveReceived = delegate { };

    public readonly Dictionary<short, IntentEntity> activeEntities = new Dictionary<short, IntentEntity>();

    // Script objects made ahead of the waves that spawn destructibles and interactives.
    private readonly Stack<GameObject> destructibleCache = new Stack<GameObject>();
    private readonly Stack<GameObject> interactiveCache = new Stack<GameObject>();

    void Awake()
    {
        Instance = this;
        if (entityRoot == null)
        {
            entityRoot = gameObject;
        }
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public IntentEntity GetEntity(short entityId)
    {
        IntentEntity entity;
        activeEntities.TryGetValue(entityId, out entity);
        return entity;
    }

    public IEnumerable<IntentEntity> GetAllActiveEntities()
    {
        return new List<IntentEntity>(activeEntities.Values);
    }

    /// <summary>The local player's active character, or null while it has none.</summary>
    public IntentEntity GetPlayerEntity()
    {
        foreach (IntentEntity entity in activeEntities.Values)
        {
            if (entity.isLocalPlayer)
            {
                return entity;
            }
        }
        return null;
    }

    public bool IsLocalPlayer(long playerId)
    {
        return playerId == SessionManager.Instance.localPlayerId;
    }

    public bool IsLocalPlayer(string ownerId)
    {
        return ownerId == SessionManager.Instance.localPlayerId.ToString();
    }

    public void FireLocalMoveReceivedEvent(Vector3 position)
    {
        LocalMoveReceived(position);
    }

    /// <summary>An entity seen first in a snapshot; it has no owner.</summary>
    public GameObject CreateEntity(TaltaDor.Game.Entity proto)
    {
        GameObject go = CreateEntity(proto.Id, proto.SkinId, null, proto.Stamina, proto.Stamina);
        go.transform.position = NetworkStreamUtils.DecodeWorldPosition(proto.Position.X, proto.Position.Y);
        return go;
    }

    /// <summary>
    /// Makes the entity's object and initializes it; the entity pool then gives it its model, a
    /// pooled one or one loaded for it.
    /// </summary>
    public GameObject CreateEntity(short entityId, string typeId, string ownerId, int stamina, int maxStamina)
    {
        Model model = SessionManager.Instance.DataModel;
        GameObject go;
        IntentEntity entity;
        string modelAsset;

        CharacterSkin skin;
        Destructible destructible;
        Interactive interactive;
        if (model.Skins.TryGetValue(typeId, out skin))
        {
            go = NewEntityObject();
            go.AddComponent<EntityAnimController>();
            CharacterEntity character = go.AddComponent<CharacterEntity>();
            if (IsLocalPlayer(ownerId))
            {
                character.InitLocalPlayer();
            }
            entity = character;
            modelAsset = skin.ModelAsset;
        }
        else if (model.Destructibles.TryGetValue(typeId, out destructible))
        {
            go = destructibleCache.Count > 0 ? destructibleCache.Pop() : NewScriptObject<DestructibleEntity>();
            entity = go.GetComponent<DestructibleEntity>();
            modelAsset = destructible.ModelAsset;
        }
        else if (model.Interactives.TryGetValue(typeId, out interactive))
        {
            go = interactiveCache.Count > 0 ? interactiveCache.Pop() : NewScriptObject<InteractiveEntity>();
            entity = go.GetComponent<InteractiveEntity>();
            modelAsset = interactive.ModelAsset;
        }
        else
        {
            // The caller still places what it gets, so it gets an object with no entity on it.
            Log.Error("EntityManager: entity {0} has unknown type {1}", entityId, typeId);
            return NewEntityObject();
        }

        go.name = string.Format("{0} ({1})", typeId, entityId);
        go.SetActive(true);

        entity.Initialize(entityId, typeId, ownerId, stamina, maxStamina);
        activeEntities[entityId] = entity;
        EntityPoolManager.Instance.CreateEntityModel(go, modelAsset);

        EntityCreated(entityId, entity);
        return go;
    }

    /// <summary>Forgets the entity and destroys its object; the model goes with it.</summary>
    public void DestroyEntity(IntentEntity entity, bool notify)
    {
        IntentEntity known;
        if (activeEntities.TryGetValue(entity.entityId, out known) && known == entity)
        {
            activeEntities.Remove(entity.entityId);
            if (notify)
            {
                EntityDestroyed(entity.entityId, entity);
            }
        }
        Destroy(entity.gameObject);
    }

    public void PrecacheDestructibleScriptObjects(int count)
    {
        Precache<DestructibleEntity>(destructibleCache, count);
    }

    public void PrecacheInteractiveScriptObjects(int count)
    {
        Precache<InteractiveEntity>(interactiveCache, count);
    }

    private void Precache<T>(Stack<GameObject> cache, int count) where T : IntentEntity
    {
        while (cache.Count < count)
        {
            cache.Push(NewScriptObject<T>());
        }
    }

    private GameObject NewScriptObject<T>() where T : IntentEntity
    {
        GameObject go = NewEntityObject();
        go.SetActive(false);
        go.AddComponent<T>();
        return go;
    }

    private GameObject NewEntityObject()
    {
        GameObject go = new GameObject("entity");
        go.transform.parent = entityRoot.transform;
        go.AddComponent<EntityStats>();
        go.AddComponent<EntityMovementController>();
        return go;
    }
}
