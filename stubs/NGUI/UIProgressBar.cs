// Stands in for NGUI's UIProgressBar: a value clamped to 0..1 (snapped to numberOfSteps when set);
// each change raises onChange with UIProgressBar.current set. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
	/// <summary>
	/// The bar whose onChange handlers are running.
	/// </summary>
	static public UIProgressBar current;

	public Transform thumb;

	/// <summary>
	/// Number of distinct values the bar takes (0 or 1: any value).
	/// </summary>
	public int numberOfSteps = 0;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] float mValue = 1f;

	public float value
	{
		get
		{
			if (numberOfSteps > 1) return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return mValue;
		}
		set
		{
			float before = this.value;
			mValue = Mathf.Clamp01(value);
			if (before != this.value && current == null)
			{
				current = this;
				EventDelegate.Execute(onChange);
				current = null;
			}
		}
	}
}
