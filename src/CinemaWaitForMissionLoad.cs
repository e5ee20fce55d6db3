using System.Collections;

/// <summary>
/// Wait for the mission to load completely, ie, wait so you can
/// disable the current cinematic. Has to be in the CoreGameScene.
/// </summary>
public class CinemaWaitForMissionLoad : CinemaAction
{
    private
    MinigameSceneController mission;

    void Start()
    {
        // Looked up once at Start, so the controller must already exist in the scene by then.
        mission = FindObjectOfType <MinigameSceneController>();
        
        if (mission == null)
        {
            Log.Error("{0} '{1}' can't find {2}. Is this in the CoreGameScene?", 
                      GetType().Name, name, typeof (MinigameSceneController).Name);
        }
    }
    
    public
    override IEnumerator Run()
    {
        if (mission == null)
        {
            // Without a controller the step finishes at once instead of waiting.
            yield break;
        }
                               
        while (!mission.isLoaded)
        {
            yield return null;
        }
        
        Log.Debug("{0} '{1}' mission loaded", GetType().Name, name);
    }
}
