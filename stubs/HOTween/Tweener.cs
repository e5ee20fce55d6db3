// Stand-in for HOTween (Holoville.HOTween): a tween that moves the named fields or properties of
// its target over its duration, with delay, loops and ease.
using System.Collections.Generic;

namespace Holoville.HOTween
{
	public class Tweener : ABSTweenComponent
	{
		internal readonly object target;
		readonly float duration;
		readonly float delay;
		// -1 repeats forever.
		readonly int loops;
		readonly LoopType loopType;
		readonly EaseType easeType;
		readonly bool isFrom;
		readonly List<PropTween> props = new List<PropTween>();
		bool started;

		internal Tweener(object p_target, float p_duration, TweenParms p_parms, bool p_isFrom)
		{
			target = p_target;
			duration = p_duration;
			delay = p_parms.delay;
			loops = p_parms.loops;
			loopType = p_parms.loopType;
			easeType = p_parms.easeType;
			isFrom = p_isFrom;
			updateType = p_parms.updateType;
			autoKill = p_parms.autoKill;
			onUpdate = p_parms.onUpdate;
			onUpdateWParms = p_parms.onUpdateWParms;
			onUpdateParms = p_parms.onUpdateParms;
			onComplete = p_parms.onComplete;
			onCompleteWParms = p_parms.onCompleteWParms;
			onCompleteParms = p_parms.onCompleteParms;
			foreach (TweenParms.PropData prop in p_parms.props) {
				PropTween propTween = PropTween.Create(p_target, prop.name, prop.value, prop.isRelative);
				if (propTween != null) {
					props.Add(propTween);
				}
			}
			if (isFrom) {
				// A From tween jumps to the given values at once and runs back to the current ones.
				foreach (PropTween prop in props) {
					prop.StartupFrom();
					prop.Apply(0);
				}
			}
		}

		/// <summary>Delay and every loop; infinite when looping forever.</summary>
		internal float FullDuration
		{
			get { return loops < 0 ? float.PositiveInfinity : delay + duration * loops; }
		}

		internal override void GoTo(float p_time)
		{
			UnityEngine.Object unityTarget = target as UnityEngine.Object;
			if (target is UnityEngine.Object && unityTarget == null) {
				// The target was destroyed.
				Kill();
				return;
			}
			time = p_time;
			if (time < delay) {
				return;
			}
			if (!started) {
				started = true;
				if (!isFrom) {
					foreach (PropTween prop in props) {
						prop.StartupTo();
					}
				}
			}
			float elapsed = time - delay;
			bool complete = loops >= 0 && elapsed >= duration * loops;
			int loop;
			float position;
			if (complete) {
				loop = loops - 1;
				position = duration;
			} else {
				loop = (int)(elapsed / duration);
				position = elapsed - loop * duration;
			}
			if (loopType == LoopType.Yoyo && loop % 2 == 1) {
				position = duration - position;
			}
			float factor = duration > 0 ? Ease.Apply(easeType, position / duration) : 1;
			foreach (PropTween prop in props) {
				prop.Apply(factor);
			}
			Updated();
			if (complete && !isKilled) {
				Completed();
			}
		}
	}
}
