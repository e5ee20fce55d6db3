// Stands in for NGUI's UIToggle: an on/off switch; toggles sharing a group number keep at most one on
// (exactly one unless optionCanBeNone). Each change raises onChange with UIToggle.current set.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : UIWidgetContainer
{
	/// <summary>
	/// The enabled toggles.
	/// </summary>
	static public BetterList<UIToggle> list = new BetterList<UIToggle>();

	/// <summary>
	/// The toggle whose onChange handlers are running.
	/// </summary>
	static public UIToggle current;

	/// <summary>
	/// Group number; 0 is no group.
	/// </summary>
	public int group = 0;
	public bool optionCanBeNone = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mIsActive = true;
	bool startsActive = false;
	bool mStarted = false;

	/// <summary>
	/// The toggle's state. Before Start it only sets the starting state; in a group that can't be
	/// empty, a toggle is turned off only by turning another one on.
	/// </summary>
	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value || optionCanBeNone) Set(value);
		}
	}

	/// <summary>
	/// The group's toggle that is on, or null.
	/// </summary>
	static public UIToggle GetActiveToggle (int group)
	{
		for (int i = 0; i < list.size; ++i)
		{
			UIToggle toggle = list[i];
			if (toggle != null && toggle.group == group && toggle.mIsActive) return toggle;
		}
		return null;
	}

	void OnEnable () { list.Add(this); }

	void OnDisable () { list.Remove(this); }

	void Start ()
	{
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive);
	}

	void OnClick ()
	{
		if (enabled) value = !value;
	}

	/// <summary>
	/// Sets the state; turning on a grouped toggle turns the rest of its group off first. onChange is
	/// raised when the state changes.
	/// </summary>
	public void Set (bool state)
	{
		if (!mStarted)
		{
			mIsActive = state;
			startsActive = state;
			return;
		}
		if (mIsActive == state) return;

		if (group != 0 && state)
		{
			for (int i = 0; i < list.size; ++i)
			{
				UIToggle other = list[i];
				if (other != this && other.group == group) other.Set(false);
			}
		}

		mIsActive = state;

		UIToggle before = current;
		current = this;
		EventDelegate.Execute(onChange);
		current = before;
	}
}
