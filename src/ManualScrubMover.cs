/*
 * Steps a scroller by one pageAt per call and animates to the new value.
 */
using UnityEngine;

public class ManualScrubMover : MonoBehaviour 
{
	public BaseScroller scroller;

	
	public void OnLeftScroll()
	{
		float newValue = scroller.value + scroller.pageAt;
		if(validScrollValue(newValue))
			scroller.AnimateValue(newValue);
	}

	public void OnRightScroll()
	{
		float newValue = scroller.value - scroller.pageAt;
		if(validScrollValue(newValue))
			scroller.AnimateValue(newValue);
	}

	
	/// <summary>
	/// A step that lands out of range is dropped rather than clamped.
	/// </summary>
	bool validScrollValue(float newValue)
	{
		return newValue >= scroller.minValue && newValue <= scroller.maxValue;
	}

}
