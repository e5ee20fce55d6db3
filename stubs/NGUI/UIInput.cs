// Stands in for NGUI's UIInput: a text field whose value is shown on its label (the default text while
// it is empty); each change of value raises onChange with UIInput.current set. There is no keyboard.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	/// <summary>
	/// The input whose onChange handlers are running.
	/// </summary>
	static public UIInput current;

	public UILabel label;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	string mValue = "";
	string mDefaultText = "";
	bool mSelected = false;

	public string value
	{
		get { return mValue; }
		set
		{
			if (value == null) value = "";
			if (mValue == value) return;
			mValue = value;
			UpdateLabel();

			UIInput before = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = before;
		}
	}

	/// <summary>
	/// The text shown while the value is empty.
	/// </summary>
	public string defaultText
	{
		get { return mDefaultText; }
		set
		{
			mDefaultText = value;
			UpdateLabel();
		}
	}

	/// <summary>
	/// Whether the field has the keyboard focus.
	/// </summary>
	public bool isSelected
	{
		get { return mSelected; }
		set { mSelected = value; }
	}

	void UpdateLabel ()
	{
		if (label != null) label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
	}
}
