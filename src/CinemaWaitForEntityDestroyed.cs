/*
 * Counts destroyed entities of one type, optionally with one skin id, and ends the action once
 * destroyCount is reached. Run subscribes to EntityManager's EntityDestroyed event and polls
 * isDone each frame. The handler filters each event and calls GotAKill, which raises currentCount
 * and sets isDone at the target. Both Run and OnDestroy remove the handler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Waits until a certain kind of entity has been destroyed. 
/// Looks up by Intent.Entity.Type Id. Useful for spawning 
/// something and then killing it.
/// </summary>
public class CinemaWaitForEntityDestroyed : CinemaAction
{
    /// <summary>
    /// The type of entity to wait for.
    /// </summary>
    [Tooltip("The type of entity to wait for.")]
    public
    IntentEntity.Type entityType;

    /// <summary>
    /// Optionally, specify a skin id (ie, claive_guard_01).
    /// </summary>
    [Tooltip("Optionally, specify a skin id (ie, claive_guard_01).")]
    public
    string skinId = string.Empty;
    
    /// <summary>
    /// How many must be destroyed to complete this Action.
    /// </summary>
    [Tooltip("How many must be destroyed to complete this Action.")]
    [Range (1, 100)]
    public
    int destroyCount = 1;
    
    private
    bool isDone;
    
    private
    int currentCount;
    
    void Start()
    {
        if (entityType == IntentEntity.Type.None)
        {
            Log.Error("'{0}' {1} can't wait for 'None' entity", name, GetType().Name);
        }
    }
    
    void OnDestroy()
    {
        if (EntityManager.Instance != null)
        {
            EntityManager.Instance.EntityDestroyed -= HandleEntityDestroyed;
        }
    }
    
    public
    override IEnumerator Run()
    {
        // Without EntityManager there is no event to listen to, so the action ends at once instead
        // of waiting.
        if (EntityManager.Instance == null)
        {
            Log.Error("'{0}' {1} can't initialize: EntityManager singleton is null (is this in the CoreGameScene?)",
                      name, GetType().Name);

            yield break;
        }
        
        EntityManager.Instance.EntityDestroyed += HandleEntityDestroyed;

        while (!isDone)
        {
            yield return null;
        }

        EntityManager.Instance.EntityDestroyed -= HandleEntityDestroyed;
    }
    
    private
    void HandleEntityDestroyed(short entityId, IntentEntity intentEntity)
    {
        // The type check runs first. With no skin id, every entity of that type counts, including
        // ones that are not a CharacterEntity.
        if (intentEntity.type != entityType)
        {
            return;
        }
        
        if (string.IsNullOrEmpty(skinId))
        {
            GotAKill();
            return;
        }
        
        // A skin filter can only match a CharacterEntity, so other entities of the type are
        // skipped.
        CharacterEntity character = intentEntity as CharacterEntity;
        
        if (character == null)
        {
            return;
        }
        
        if (character.skinId != skinId)
        {
            Log.Debug("{0} '{1}' killed {2} but that's not {3}", 
                      GetType().Name, name, character.skinId, skinId);
            return;
        }
        
        GotAKill();
    }
    
    private
    void GotAKill()
    {
        // Kills beyond the target are dropped, so currentCount never passes destroyCount. With
        // destroyCount 3, kills raise it to 1, 2 and 3, the third sets isDone, and a fourth
        // returns here.
        if (currentCount >= destroyCount)
        {
            return;
        }
        
        currentCount++;        
        Log.Debug("{0} '{1}' counted {2}/{3} destroyed {4} {5}", 
                  GetType().Name, name, 
                  currentCount, destroyCount, entityType,
                  string.IsNullOrEmpty(skinId) ? string.Empty : skinId);
        
        if (currentCount >= destroyCount)
        {
            isDone = true;
        }
    }
}
