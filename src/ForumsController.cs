/*
 * Refreshes the scroller's bounds and scrolls it back to the start whenever the screen becomes
 * ready.
 */
using UnityEngine;


public class ForumsController : HamburgerSubscreen<ForumsController>
{
	public CamScroller scroller;
	
	public void OnReady() {
		scroller.SyncBounds();
		
		scroller.JumpToValue(0.0f);
	}
}
