/*
 * Ends the action when an entity of the chosen type is created, optionally only one whose skin id
 * matches. Run subscribes to EntityManager's EntityCreated event and polls isDone each frame,
 * removing the handler once done. OnDestroy removes it too if the action is destroyed while
 * waiting. Only creations after the subscription are seen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Waits until a certain kind of entity has spawned in the game.
/// </summary>
public class CinemaWaitForEntitySpawn : CinemaAction
{
    /// <summary>
    /// The type of entity to wait for.
    /// </summary>
    [Tooltip ("'None' is a bad choice here.")]
    public
    IntentEntity.Type entityType;

    /// <summary>
    /// (optional) The specific entity to look for on spawn. 
    /// Note this matches on skin ID (ie, claive_guard_01)
    /// </summary>
    [Tooltip ("Optionally, specify a skin id (ie, claive_guard_01).")]
    public
    string skinId = string.Empty;

    private
    bool isDone;

    void Start ()
    {
        if (entityType == IntentEntity.Type.None)
        {
            Log.Error("{0} '{1}' can't wait for 'None' entity", GetType().Name, name);
        }
    }

    void OnDestroy()
    {
        if (EntityManager.Instance != null)
        {
            EntityManager.Instance.EntityCreated -= HandleEntityCreated;
        }
    }
        
    public
    override IEnumerator Run ()
    {
        // Without EntityManager the action ends at once rather than waiting on an event it cannot
        // receive.
        if (EntityManager.Instance == null)
        {
            Log.Error("{0} '{1}' can't initialize: EntityManager singleton is null (is this in the CoreGameScene?)",
                      GetType().Name, name);

            yield break;
        }
               
        EntityManager.Instance.EntityCreated += HandleEntityCreated;

        while (!isDone)
        {
            yield return null;
        }

        EntityManager.Instance.EntityCreated -= HandleEntityCreated;
    }
    
    private
    void HandleEntityCreated(short entityId, IntentEntity intentEntity)
    {
        if (intentEntity.type != entityType)
        {
            return;
        }
        
        // With no skin id, any entity of the type ends the wait, whether or not it is a
        // CharacterEntity.
        if (string.IsNullOrEmpty(skinId))
        {
            isDone = true;
            Log.Debug("{0} '{1}' entity type {2} spawned, no skin id specified",
                      GetType().Name, name,
                      entityType);

            return;
        }
        
        CharacterEntity character = intentEntity as CharacterEntity;
        
        // A skin filter needs a CharacterEntity. Other entity kinds and other skins leave the wait
        // running.
        if (character == null || character.skinId != skinId)
        {
            return;
        }
        
        isDone = true;
        Log.Debug("{0} '{1}' entity type {2} spawned, skin id is {3}",
                  GetType().Name, name,
                  entityType, skinId);
    }
}
