/*
 * Sets canTrigger once EntityManager reports the creation of an entity of the chosen type. Start
 * subscribes to EntityCreated and OnDestroy unsubscribes. Once set, the flag stays true.
 */
using TaltaDor;
using UnityEngine;

public class CinemaEntitySpawnRequirement : CinemaRequirement
{
	[Tooltip("'None' is a bad choice here.")]
	public IntentEntity.Type entityType;

	[Tooltip("Optionally, specify a skin id (ie, claive_guard_01).")]
	public string skinId = string.Empty;

	void Start()
	{
		// With type None, Start never subscribes the handler, so canTrigger stays false for this
		// object's lifetime.
		if (entityType == IntentEntity.Type.None)
		{
			Log.Error("{0} '{1}' will never be true: entity type is none", GetType().Name, name);
			return;
		}

		EntityManager entities = EntityManager.Instance;
		if (entities != null)
		{
			entities.EntityCreated += HandleEntityCreated;
			Log.Debug("{0} '{1}' listening for entity spawn {2} (skin={3})", GetType().Name, name, entityType, skinId);
		}
		else
		{
			Log.Error("{0} '{1}' can't initialize: EntityManager singleton is null (is this in the CoreGameScene?)", GetType().Name, name);
		}
	}

	void OnDestroy()
	{
		EntityManager.Instance.EntityCreated -= HandleEntityCreated;
	}

	void HandleEntityCreated(short entityId, IntentEntity intentEntity)
	{
		if (canTrigger)
		{
			return;  // I can't be more triggery :)
		}

		if (intentEntity.type != entityType)
		{
			return;
		}

		// An empty skin id matches any entity of the type. Otherwise only a CharacterEntity whose
		// skinId equals it sets the flag, and entities that are not characters are ignored.
		if (string.IsNullOrEmpty(skinId))
		{
			canTrigger = true;
			return;
		}

		CharacterEntity character = intentEntity as CharacterEntity;
		if (character == null)
		{
			return;
		}

		if (character.skinId == skinId)
		{
			canTrigger = true;
		}
	}
}
