// Stands in for NGUI's EventDelegate: a handler kept in a widget's event list (onChange, onFinished)
// and called when the widget raises that event.
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback ();

	Callback mCallback;

	public EventDelegate (Callback call) { mCallback = call; }

	public bool Execute ()
	{
		if (mCallback == null) return false;
		mCallback();
		return true;
	}

	/// <summary>
	/// Adds the callback to the list unless it is already there; returns the list's entry for it.
	/// </summary>
	static public EventDelegate Add (List<EventDelegate> list, Callback callback)
	{
		for (int i = 0; i < list.Count; ++i)
			if (list[i].mCallback == callback) return list[i];

		EventDelegate del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}

	/// <summary>
	/// Calls every handler of the list, in the order they were added.
	/// </summary>
	static public void Execute (List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; ++i) list[i].Execute();
	}
}
