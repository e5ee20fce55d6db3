using System.Collections;
using UnityEngine;

/// <summary>
/// Waits a a certain number of seconds.
/// </summary>
public class CinemaWaitForTime : CinemaAction
{
    /// <summary>
    /// This can be fractional, ie, 0.5 seconds.
    /// </summary>
    [Tooltip("This can be fractional, ie, 0.5 seconds.")]
    [Range (0f, 600f)]
    public
    float secondsToWait = 0f;

    public
    override IEnumerator Run ()
    {
        // A value of 0 still waits until a later frame.
        yield return new WaitForSeconds (secondsToWait); 
    }
}
