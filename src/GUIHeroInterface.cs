using UnityEngine;

/// <summary>
/// Squad hero button. An entity id of -1 means the button is not yet bound to an entity.
/// </summary>
public abstract class GUIHeroInterface : MonoBehaviour
{
    public delegate void Callback(GUIHeroInterface sender);
    public event Callback HeroChosen; 
    //Lke this delegate? Feel free to make more public events!

    public abstract void SetEntityId(short entityId);
    public abstract short GetEntityId();

    public abstract void SetSkinId(TaltaDor.DataModel.CharacterSuitId skinId);
    public abstract TaltaDor.DataModel.CharacterSuitId GetSkinId();

	public abstract void StartPlay();

    public abstract bool IsEnabled();
    public abstract void SetHealth(float current, float max);

    //basically a clientside-only desensitization command (since server will reject the message)
    public abstract void StartTimer(float seconds);

    //very useful when you're in the middle of the timer and either an actual change request comes in or something else
    //happens (revival, eg).

    public abstract void AbortTimer();

	public abstract void SetEnabled(bool active);

    protected void CallHeroChosen()
    {
        // Throws if no HeroChosen handler is attached, because the event has no default handler.
        HeroChosen(this);
    }
}
