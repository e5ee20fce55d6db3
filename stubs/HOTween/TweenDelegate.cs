// Stand-in for HOTween (Holoville.HOTween): the callback types.
namespace Holoville.HOTween
{
	public class TweenDelegate
	{
		public delegate void TweenCallback();
		public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
	}
}
