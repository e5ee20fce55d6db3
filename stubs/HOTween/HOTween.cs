// Stand-in for HOTween (Holoville.HOTween), the tween engine: its static entry points, and the
// hidden object whose Update drives every running tween on the engine's frame loop.
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween
{
	public class HOTween : MonoBehaviour
	{
		/// <summary>The ease of tweens whose parms name none.</summary>
		public static EaseType defEaseType = EaseType.EaseOutQuad;

		static HOTween instance;
		static readonly List<ABSTweenComponent> running = new List<ABSTweenComponent>();
		// Every live tweener, running alone or inside a sequence, so Kill(target) reaches them all.
		static readonly List<Tweener> tweeners = new List<Tweener>();
		float lastRealtime;

		public static Tweener To(object p_target, float p_duration, string p_propName, object p_endVal)
		{
			return To(p_target, p_duration, new TweenParms().Prop(p_propName, p_endVal));
		}

		public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
		{
			return Add(new Tweener(p_target, p_duration, p_parms, false));
		}

		public static Tweener From(object p_target, float p_duration, string p_propName, object p_fromVal)
		{
			return From(p_target, p_duration, new TweenParms().Prop(p_propName, p_fromVal));
		}

		/// <summary>Sets the properties to the given values at once and tweens them back to where they were.</summary>
		public static Tweener From(object p_target, float p_duration, TweenParms p_parms)
		{
			return Add(new Tweener(p_target, p_duration, p_parms, true));
		}

		/// <summary>Kills the given tweener or sequence, or else every tweener of the given target; returns how many.</summary>
		public static int Kill(object p_target)
		{
			ABSTweenComponent component = p_target as ABSTweenComponent;
			if (component != null) {
				bool live = !component.isKilled;
				component.Kill();
				return live ? 1 : 0;
			}
			int count = 0;
			foreach (Tweener tweener in tweeners.ToArray()) {
				if (tweener.target == p_target) {
					tweener.Kill();
					count++;
				}
			}
			return count;
		}

		internal static T Add<T>(T p_tween) where T : ABSTweenComponent
		{
			if (instance == null) {
				// A new engine world (or the first tween): whatever ran in the old one is gone.
				running.Clear();
				tweeners.Clear();
				GameObject go = new GameObject("HOTween");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<HOTween>();
				instance.lastRealtime = Time.realtimeSinceStartup;
			}
			running.Add(p_tween);
			Tweener tweener = p_tween as Tweener;
			if (tweener != null) {
				tweeners.Add(tweener);
			}
			return p_tween;
		}

		/// <summary>Stops driving the tween from here (killed, or handed to a sequence).</summary>
		internal static void Remove(ABSTweenComponent p_tween, bool p_killed)
		{
			running.Remove(p_tween);
			if (p_killed) {
				tweeners.Remove(p_tween as Tweener);
			}
		}

		void Update()
		{
			float realDelta = Time.realtimeSinceStartup - lastRealtime;
			lastRealtime = Time.realtimeSinceStartup;
			foreach (ABSTweenComponent tween in running.ToArray()) {
				tween.Update(tween.updateType == UpdateType.TimeScaleIndependentUpdate ? realDelta : Time.deltaTime);
			}
		}
	}
}
