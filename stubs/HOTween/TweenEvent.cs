// Stand-in for HOTween (Holoville.HOTween): what a callback with parameters receives.
namespace Holoville.HOTween
{
	public class TweenEvent
	{
		/// <summary>The parameters given with the callback.</summary>
		public readonly object[] parms;

		internal TweenEvent(object[] p_parms)
		{
			parms = p_parms;
		}
	}
}
