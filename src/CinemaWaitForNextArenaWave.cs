/*
 * Waits for a wave announcement from the session's game response processor. Run subscribes to
 * WaveAnnounce and polls isDone each frame until the handler sees the wanted wave id, or any wave
 * when waveId is empty.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Waits until the next Arena wave is spawned.
/// </summary>
public class CinemaWaitForNextArenaWave : CinemaAction
{
    /// <summary>
    /// Optionally wait for a specific wave.
    /// </summary>
    [Tooltip("Optionally wait for a specific wave.")]
    public
    string waveId = string.Empty;
    
    private
    bool isDone;

    void OnDestroy()
    {
        SessionManager.Instance.gameResponseProcessor.WaveAnnounce -= HandleWaveAnnounce;
    }

    public
    override IEnumerator Run()
    {
        SessionManager.Instance.gameResponseProcessor.WaveAnnounce += HandleWaveAnnounce;

        while (!isDone)
        {
            yield return null;
        }
    }
    
    private
    void HandleWaveAnnounce(TaltaDor.Game.WaveAnnounce status)
    {
        Log.Debug("{0}: Wave '{1}' spawned (waiting for '{2}')",
                  name, status.WaveId, waveId);
        
        // Matching is exact, so 'wave_2' ends the wait only on an announcement with that same id.
        if (string.IsNullOrEmpty(waveId) || status.WaveId == waveId)
        {
            isDone = true;
        }
    }
}
