// Stand-in for HOTween (Holoville.HOTween): the ease curves, from the usual easing equations.
using System;

namespace Holoville.HOTween
{
	static class Ease
	{
		/// <summary>The eased share of the way for the share of the time p (0..1).</summary>
		internal static float Apply(EaseType p_easeType, float p)
		{
			if (p <= 0) {
				return 0;
			}
			if (p >= 1) {
				return 1;
			}
			switch (p_easeType) {
			case EaseType.EaseInSine:
				return 1 - (float)Math.Cos(p * Math.PI / 2);
			case EaseType.EaseInOutSine:
				return -((float)Math.Cos(Math.PI * p) - 1) / 2;
			case EaseType.EaseOutQuad:
				return 1 - (1 - p) * (1 - p);
			case EaseType.EaseInOutQuad:
				return p < 0.5f ? 2 * p * p : 1 - (-2 * p + 2) * (-2 * p + 2) / 2;
			case EaseType.EaseInExpo:
				return p == 0 ? 0 : (float)Math.Pow(2, 10 * p - 10);
			case EaseType.EaseOutCirc:
				return (float)Math.Sqrt(1 - (p - 1) * (p - 1));
			case EaseType.EaseInOutBounce:
				return p < 0.5f ? (1 - BounceOut(1 - 2 * p)) / 2 : (1 + BounceOut(2 * p - 1)) / 2;
			default:
				return p;
			}
		}

		static float BounceOut(float p)
		{
			const float n = 7.5625f;
			const float d = 2.75f;
			if (p < 1 / d) {
				return n * p * p;
			}
			if (p < 2 / d) {
				p -= 1.5f / d;
				return n * p * p + 0.75f;
			}
			if (p < 2.5f / d) {
				p -= 2.25f / d;
				return n * p * p + 0.9375f;
			}
			p -= 2.625f / d;
			return n * p * p + 0.984375f;
		}
	}
}
