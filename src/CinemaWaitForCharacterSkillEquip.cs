/*
 * Blocks a sequence until the player equips a matching skill. Run finds the ChooseSkillController
 * by reference key, subscribes to its SkillEquipped event and polls isDone each frame. The handler
 * sets isDone when both skill and slot match, after which Run unsubscribes. OnDestroy also
 * unsubscribes if the action is destroyed while still waiting.
 */
using System.Collections;
using TaltaDor.DataModel;
using UnityEngine;

/// <summary>
/// Waits until the player has equipped a new skill.
/// </summary>
public class
CinemaWaitForCharacterSkillEquip : CinemaAction
{
    /// <summary>
    /// The Skill Controller object in the scene.
    /// </summary>
    [Tooltip("The Skill Controller object in the scene.")]
    public string skillControllerRefKey;

    /// <summary>
    /// Skill ID to be equipped.
    /// </summary>
    [Tooltip("The skill to be equipped.")]
    public string skillId = string.Empty;

    /// <summary>
    /// The skill slot to require, if any.
    /// </summary>
    [Tooltip ("The skill slot to require. Set to zero to allow any slot.")]
    [Range (0, 3)]
    public int skillSlot = 0;
        
    private
    bool isDone;

    private
    ChooseSkillController controller;

    void Start ()
    {
        if (string.IsNullOrEmpty(skillControllerRefKey))
        {
            Log.Error("{0} '{1}' must have a valid Skill Controller reference key", 
                      GetType().Name, name);
        }
    }
    
    private
    void OnDestroy()
    {
        if (controller != null)
        {
            controller.SkillEquipped -= HandleSkillEquipped;
        }
    }

    public
    override IEnumerator Run ()
    {
        GameObject gob = FindObjectByRefKey(skillControllerRefKey);

        // A key that resolves to nothing ends the action at once instead of waiting.
        if (gob == null)
        {
            yield break;
        }

        controller = gob.GetComponent <ChooseSkillController>();
        
        if (controller == null)
        {
            Log.Error("{0} '{1}' didn't find {2} on object '{3}'",
                      GetType().Name, name, typeof(ChooseSkillController).Name, gob.name);
            
            yield break;
        }
        
        controller.SkillEquipped += HandleSkillEquipped;

        while (!isDone)
        {
            yield return null;
        }
        
        controller.SkillEquipped -= HandleSkillEquipped;
        // Clearing controller after unsubscribing leaves OnDestroy nothing to remove.
        controller = null;
    }

    /// <summary>
    /// slotIndex arrives zero-based, while skillSlot is one-based with 0 meaning any slot. For
    /// example, skillSlot 2 accepts only slotIndex 1, and the log prints slotIndex + 1 to match.
    /// </summary>
    private
    void HandleSkillEquipped(int slotIndex, SkillId skillId)
    {
        if (isDone)
        {
            return;
        }

        Log.Debug("{0} '{1}' skill equipped '{2}', slot {3} (waiting for '{4}', slot {5})",
                  GetType().Name, name, skillId.Value, (slotIndex + 1),
                  this.skillId, skillSlot == 0 ? "any" : skillSlot.ToString());

        // An empty skillId accepts any skill. With skillSlot 0 as well, the first equip event ends
        // the wait.
        if (string.IsNullOrEmpty(this.skillId) || skillId.Value == this.skillId)
        {
            if (skillSlot == 0 || (slotIndex == skillSlot - 1))
            {
                isDone = true;
            }
        }
    }
}
