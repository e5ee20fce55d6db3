/*
 * Lets a sequencer that is destroyed mid-run still finish. OnDestroy calls SequenceIsFinished only
 * when the sequence has started and not yet finished, then always runs the base cleanup.
 */
using UnityEngine;

public class CinemaCompleteOnDestroySequencer : CinemaSequencer
{
    protected
    override void OnDestroy()
    {
        if (hasStarted && !isFinished)
        {
            Log.Debug("{0} '{1}' has started but didn't finish, so will finish now",
                      GetType().Name, name);

            SequenceIsFinished();
        }
        else
        {
            Log.Debug("{0} '{1}' has not started or has already finished, so won't finish now",
                      GetType().Name, name);
        }
        
        // always call the base
        base.OnDestroy();
    }
}
