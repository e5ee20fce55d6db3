// Stands in for NGUI's RealTime: the frame's duration in real time, unaffected by Time.timeScale.
using UnityEngine;

static public class RealTime
{
	static int mFrame = -1;
	static float mLast;
	static float mDelta;

	/// <summary>
	/// Real seconds between the previous frame and this one (0 on the first frame it is asked for).
	/// </summary>
	static public float deltaTime
	{
		get
		{
			if (mFrame != Time.frameCount)
			{
				float now = Time.realtimeSinceStartup;
				mDelta = (mFrame < 0) ? 0f : now - mLast;
				mLast = now;
				mFrame = Time.frameCount;
			}
			return mDelta;
		}
	}
}
