using UnityEngine;


//For blocking all the input while doing any RPC call
public class InputBlockingManager
{
	public void BlockInput()
	{

		// Holds at most one blocker; repeat calls reuse it, so one UnblockInput releases them all.
		if(_blockerId == 0)
		{
			_blockerId = LoadingPopupManager.Block();
		}
	}
	
	public void UnblockInput() 
	{ 
		if (_blockerId != 0) 
		{
			LoadingPopupManager.Unblock(_blockerId); 
			// Zero means no blocker is held.
			_blockerId = 0;
		}

	}

	int _blockerId = 0;
}
