using UnityEngine;
using System.Collections;

/// <summary>
/// Resumes a paused Mission (Arena, Problem Mission). Use 
/// CinemaPauseMission first if the mission isn't already paused. 
/// Also unpauses Cinemagic.
/// </summary>
public class CinemaResumeMission : CinemaAction
{
    private
    bool isDone;

    private
    void OnDestroy()
    {
        // Also unsubscribes here because the action may be destroyed while still waiting.
        SessionManager.Instance.gameResponseProcessor.MissionPauseStatus -= HandleMissionPauseStatus;
    }

    public
    override IEnumerator Run()
    {
        // the game logic expects an async transaction, so we'll give it one :)

        SessionManager.Instance.gameResponseProcessor.MissionPauseStatus += HandleMissionPauseStatus;
        // The resume is requested from the game logic, which replies through MissionPauseStatus;
        // subscribing first means the reply cannot be missed.
        SessionManager.Instance.gameResponseProcessor.RequestMissionResume();
        CinemaManager.Instance.ResumeMission();

        // Finishes only after a pause status of false arrives, not when the request is sent.
        while (!isDone)
        {
            yield return null;
        }
    }

    private
    void HandleMissionPauseStatus(bool isPaused)
    {
        // Pause reports of true are ignored; only the first unpause completes the action.
        if (!isPaused && !isDone)
        {
            isDone = true;
        }
    }
}
