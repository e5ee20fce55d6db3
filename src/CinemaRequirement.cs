using UnityEngine;

/// <summary>
/// The base class defines a way to tie one object to one detail somewhere else in the game.
/// Derived classes define where to look, for example the main CoreGameScene.
/// </summary>
public class CinemaRequirement : MonoBehaviour
{
	bool _canTrigger;

	public delegate void StatusChangedDelegate(CinemaRequirement sender);
	public event StatusChangedDelegate StatusChanged = (a) => {};

	/// <summary>
	/// Setting raises StatusChanged every time, even when the value stays the same.
	/// </summary>
	public virtual bool canTrigger
	{
		get { return _canTrigger; }
		protected set { _canTrigger = value; StatusChanged(this); }
	}
}
