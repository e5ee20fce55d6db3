/*
 * Blocks a sequence until the player switches to a matching suit. Run looks up the
 * ChooseSuitController by reference key, subscribes to SuitChanged and polls isDone each frame.
 * HandleSuitChanged sets isDone for the wanted suit, or for any suit when suitId is empty. Run
 * then unsubscribes and clears the controller. OnDestroy removes the handler when the action is
 * destroyed while waiting.
 */
using System.Collections;
using TaltaDor.DataModel;
using UnityEngine;

/// <summary>
/// Waits until the player has equipped a new suit.
/// </summary>
public class CinemaWaitForCharacterSuitChange : CinemaAction
{
    /// <summary>
    /// The Suit Controller object in the scene.
    /// </summary>
    [Tooltip("The Suit Controller object in the scene.")]
    public
    string chooseSuitControllerRefKey;

    /// <summary>
    /// The character suit to wait for; empty means any suit.
    /// </summary>
    [Tooltip("The character suit to wait for, or leave it empty to wait for any suit change.")]
    public
    string suitId = string.Empty;

    private
    bool isDone;
    
    private 
    ChooseSuitController controller;

    private
    void Start()
    {
        if (string.IsNullOrEmpty(chooseSuitControllerRefKey))
        {
            Log.Error("{0} '{1}' must have a valid ChooseSuitController reference key", 
                      GetType().Name, name);
        }
    }
    
    private
    void OnDestroy()
    {
        if (controller != null)
        {
            controller.SuitChanged -= HandleSuitChanged;
        }
    }
    
    public
    override IEnumerator Run()
    {
        GameObject gob = FindObjectByRefKey(chooseSuitControllerRefKey);

        // A key that resolves to nothing ends the action at once, so the sequence does not wait.
        if (gob == null)
        {
            yield break;
        }
        
        controller = gob.GetComponent <ChooseSuitController>();
        
        if (controller == null)
        {
            Log.Error("{0} '{1}' didn't find {2} on object '{3}'",
                      GetType().Name, name, typeof(ChooseSuitController).Name, gob.name);
            
            yield break;
        }
        
        controller.SuitChanged += HandleSuitChanged;
                
        while (!isDone)
        {
            yield return null;
        }
        
        controller.SuitChanged -= HandleSuitChanged;
        // Clearing controller after unsubscribing leaves OnDestroy nothing to remove.
        controller = null;
    }

    private
    void HandleSuitChanged(ChooseSuitController sender, CharacterSuitId suitId)
    {
        // Events after completion are ignored, so a finished wait stays finished.
        if (isDone)
        {
            return;
        }

        Log.Debug(
            "{0} '{1}' suit changed to '{2}' (waiting for '{3}')",
            GetType().Name, name, 
            suitId.Value != null ? suitId.Value : "null", 
            this.suitId == string.Empty ? "[any]" : this.suitId
            );

        // Matching is plain string equality, so 'suit_a' does not match 'Suit_A'.
        if (string.IsNullOrEmpty(this.suitId) || suitId.Value == this.suitId)
        {
            isDone = true;
        }
    }
}
