using UnityEngine;

/// <summary>
/// Skill button. HudManager attaches SkillChosen only while the button belongs to the active hero.
/// </summary>
public abstract class GUISkillInterface : MonoBehaviour
{
	public delegate void Callback(GUISkillInterface sender);
	public event Callback SkillChosen; 
	//Lke this delegate? Feel free to make more public events!

    public abstract void SetSkillId(string skillId);
    public abstract string GetSkillId();

    public abstract void StartPlay();

    //sets the "dial" over the skillIcon, instantly removes skillIcon if skillIcon hasn't been hidden yet.
    public abstract void StartTimer(float seconds);

    public abstract void AbortTimer(bool resumeOnEnable = true);

    public abstract void SetEnabled(bool active);

    protected void CallSkillChosen()
    {
        // Does nothing if no SkillChosen handler is attached, because the event has no default handler.
        Callback handler = SkillChosen;
        if (handler != null)
            handler(this);
    }
}
