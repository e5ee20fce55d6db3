/*
 * Turns a scene object on or off during a sequence. Run resolves targetReferenceKey to an object
 * the first time and caches it, then calls SetActive with true only for Enabled.
 */
using System.Collections;
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Enables or disables a game object.
/// </summary>
public class CinemaSetObjectActiveState : CinemaAction
{
    public enum ActiveState
    {
        Disabled = 0,
        Enabled = 1
    }

    public
    ActiveState setTargetStateTo;

    public
    string targetReferenceKey;

    private
    GameObject targetObject;
    
    void Start()
    {
        if (string.IsNullOrEmpty(targetReferenceKey))
        {
            Log.Warning("{0} '{1}' has no target specified", GetType().Name, name);
        }
    }

    public 
    override IEnumerator Run()
    {
        // After the first successful lookup, later runs reuse the cached object and skip the key
        // lookup.
        if (targetObject == null)
        {
            targetObject = FindObjectByRefKey(targetReferenceKey);
        }

        // A target that cannot be found ends the action without changing anything.
        if (targetObject == null)
        {
            yield break;
        }
        
        Log.Debug("{0} '{1}' setting '{2}' to {3}", GetType().Name, name, targetObject.name, setTargetStateTo);
        targetObject.SetActive((setTargetStateTo == ActiveState.Enabled));        
    }
}
