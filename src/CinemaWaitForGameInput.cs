using System.Collections;
using UnityEngine;

/// <summary>
/// Waits until the player does something in the game, ie, programatically start a
/// skill after a history dialog closes. Note that this is not Cinematic compatible (use 
/// CinemaWaitForGuiInput for that - this stuff is for classic tutorials). 
/// Important: this listens for input through direct method
/// calls on the managers (ie, inputManager.Tap), so any more restrictive UI inputs  
/// will be bypassed by simulating those calls on the objects themselves. If 
/// there is a way to read the events from the UI, then that will be done.
/// </summary>
public class CinemaWaitForGameInput : CinemaAction
{
    public
    enum GameInput
    {
        PlayerMove = 0,
        AnySkillStart,
        SkillStart,        
        SkillAim,
        SelectEnemy
    }

    /// <summary>
    /// The type of game input to wait for (not the same as GUI input).
    /// </summary>
    [Tooltip ("The type of game input to wait for (not the same as GUI input).")]
    public
    GameInput gameInput;
    
    /// <summary>
    /// The skill to wait for, if applicable.
    /// </summary>
    [Tooltip ("The skill to wait for, if applicable.")]
    public
    string skillId;
    
    private
    CharacterEntity playerEntity;

    private
    bool isDone;

    void OnDestroy()
    {
        RemoveListeners();
    }
    
    void AddListeners()
    {
        // InputManager and EntityManager must exist when Run starts; they are not checked here.
        PerSceneSingleton <InputManager>.Instance.Tap += HandleTap;        
        PerSceneSingleton <InputManager>.Instance.AimUpdate += HandleAimStart;

        playerEntity = EntityManager.Instance.GetPlayerEntity() as CharacterEntity;

        if (playerEntity != null)
        {
            playerEntity.SkillActivated += HandleSkillActivated;
            Log.Debug("player entity is {0}", playerEntity.name);
        }
        else
        {
            Log.Error("{0} '{1}' didn't find the player entity", GetType().Name, name);
        }
    }

    void RemoveListeners()
    {
        // The scene's InputManager may already be gone when this runs during teardown.
        if (PerSceneSingleton <InputManager>.Instance != null)
        {
            PerSceneSingleton <InputManager>.Instance.Tap -= HandleTap;
            PerSceneSingleton <InputManager>.Instance.AimUpdate -= HandleAimStart;
        }

        if (playerEntity != null)
        {
            playerEntity.SkillActivated -= HandleSkillActivated;
        }
    }

    public
    override IEnumerator Run()
    {
        Log.Debug("{0} '{1}' waiting for '{2}'", GetType().Name, name, gameInput);
        AddListeners();
        
        while (!isDone)
        {
            yield return null;
        }
        
        RemoveListeners();
        Log.Debug("{0} '{1}' completed '{2}'", GetType().Name, name, gameInput);
    }
        
    private
    void HandleTap(Vector3 position, GameObject selection)
    {
        // A tap on nothing counts as a move; a tap on an object is checked for SelectEnemy
        // instead.
        if (selection == null && gameInput == GameInput.PlayerMove)
        {
            OnPlayerMoved();
        }
        
        if (selection != null && gameInput == GameInput.SelectEnemy)
        {
            var entity = selection.GetComponentInChildren<IntentEntity>();

            // A selection with no IntentEntity also counts as selecting an enemy; only the player
            // and allies are excluded.
            if (entity == null || !entity.isPlayerOrAlly)
            {
                OnEnemySelected(entity);
            }
        }
    }

    private
    void HandleSkillActivated(IntentEntity sender, TaltaDor.DataModel.Skill skill)
    {
        // Only the player's own skills count, not those of allies or enemies.
        if (sender == null || sender != playerEntity)
        {
            Log.Debug("{0} '{1}' sender is null or not the player", 
                      GetType().Name, name);

            return;
        }

        Log.Debug("{0} '{1}' skill id for {2} == {3}",
                  GetType().Name, name, playerEntity.name, skill.SkillId);

        // AnySkillStart ignores skillId; SkillStart with an empty skillId also accepts any skill.
        if (gameInput == GameInput.AnySkillStart || 
            ((gameInput == GameInput.SkillStart) &&
             (string.IsNullOrEmpty(skillId) || skill.SkillId == skillId)))
        {
            OnPlayerSkillUsed();
        }
    }

    private
    void HandleAimStart(string skillId, Vector3 position)
    {
        if (gameInput == GameInput.SkillAim)
        {
            // An empty skillId accepts aiming with any skill.
            if (string.IsNullOrEmpty(this.skillId) || this.skillId == skillId)
            {
                OnPlayerSkillAimStarted();
            }
        }
    }

    /// <summary>
    /// If the tap is not on a GUI control, the script will run this.
    /// </summary>
    private
    void OnPlayerMoved()
    {
        isDone = true;
        Log.Debug("{0} player moved", GetType().Name);
    }

    private
    void OnEnemySelected(IntentEntity entity)
    {
        isDone = true;
        Log.Debug("{0} enemy selected", GetType().Name);
    }

    private
    void OnPlayerSkillUsed()
    {
        isDone = true;
        Log.Debug("{0} skill used", GetType().Name);
    }
    
    private
    void OnPlayerSkillAimStarted()
    {
        isDone = true;
        Log.Debug("{0} skill aim started", GetType().Name);
    }
}
