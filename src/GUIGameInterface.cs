/*
 * Abstract Unity component for the game-wide HUD: subclasses add and remove entity, hero and skill
 * widgets, show mission progress, time left, status and completion, and answer the local player's
 * death with a Future. Subclasses raise ChangePause through CallChangePause, because an event can
 * only be invoked from its declaring class.
 */
using UnityEngine;

using TaltaDor.Profile;
using TaltaDor.Game;

public abstract class GUIGameInterface : MonoBehaviour
{
	public delegate void PauseProc(int referenceOffset);
	public event PauseProc ChangePause;

	public abstract Future<LocalPlayerAnswer> LocalPlayerDied(float defaultSecondsToWait, float maxSecondsToWait);
	
	/// <summary>
	/// Reads the profile from the session manager each call.
	/// </summary>
	public Profile GetDataSource()
	{
		return SessionManager.Instance.UserProfile;
	}

	public abstract GUIEntityInterface AddEntity(IntentEntity target);
	public abstract void RemoveEntity(IntentEntity target, GameObject guiObject);

	public abstract GUIHeroInterface AddHero();
	public abstract void ForceHero(GUIHeroInterface newHero);

	public abstract GUISkillInterface AddSkill();

	public abstract void ClearSkills();

	public abstract void ShowGameComplete(MissionEnds situation); 

	public abstract void SetMissionProgress(float proportion);

	public abstract void SetMissionTimeLeft(long seconds);

	public abstract void SetStatusLine(string message);

    public enum LocalPlayerAnswer 
    {
        Quit,
        Timeout,
        Observe,
        Revive1BE,
        Revive2BE,
        Revive3BE,
    }

	protected void CallChangePause(int offset) { ChangePause(offset); }
}
