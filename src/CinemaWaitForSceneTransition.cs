using System.Collections;
using UnityEngine;

/// <summary>
/// Waits until the scene transition mask has faded. Probably happens after
/// a call to Application.LoadLevel().
/// </summary>
public class CinemaWaitForSceneTransition : CinemaAction
{
    public
    enum TransitionType
    {
        In
    }

    private
    TransitionType transition;
    
    private
    bool isDone;

    public
    override IEnumerator Run()
    {
        while (!isDone)
        {
            yield return null;
        }
    }
    
    /// <summary>
    /// Not called from code shown here; it is reached by name as a Unity message, and Run waits
    /// until it arrives.
    /// </summary>
    private
    void OnEndTransitionIn()
    {
        if (isDone)
        {
            return;
        }

        if (transition == TransitionType.In)
        {
            isDone = true;
        }
    }
}
