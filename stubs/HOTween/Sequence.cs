// Stand-in for HOTween (Holoville.HOTween): a timeline of tweeners, each inserted at its own
// time, and callbacks appended at its end; made paused, started by Play.
using System.Collections.Generic;

namespace Holoville.HOTween
{
	public class Sequence : ABSTweenComponent
	{
		readonly List<KeyValuePair<float, Tweener>> items = new List<KeyValuePair<float, Tweener>>();
		readonly List<KeyValuePair<float, TweenDelegate.TweenCallback>> callbacks = new List<KeyValuePair<float, TweenDelegate.TweenCallback>>();
		int callbacksCalled;
		float duration;

		public Sequence() : this(new SequenceParms())
		{
		}

		public Sequence(SequenceParms p_parms)
		{
			updateType = p_parms.updateType;
			isPaused = true;
			HOTween.Add(this);
		}

		/// <summary>Takes over the tweener, to start p_time seconds into the sequence; returns the sequence's duration.</summary>
		public float Insert(float p_time, Tweener p_tweener)
		{
			HOTween.Remove(p_tweener, false);
			p_tweener.inSequence = true;
			items.Add(new KeyValuePair<float, Tweener>(p_time, p_tweener));
			if (p_time + p_tweener.FullDuration > duration) {
				duration = p_time + p_tweener.FullDuration;
			}
			return duration;
		}

		/// <summary>Calls back when the sequence reaches its present end.</summary>
		public void AppendCallback(TweenDelegate.TweenCallback p_callback)
		{
			callbacks.Add(new KeyValuePair<float, TweenDelegate.TweenCallback>(duration, p_callback));
		}

		internal override void GoTo(float p_time)
		{
			time = p_time;
			foreach (KeyValuePair<float, Tweener> item in items.ToArray()) {
				Tweener tweener = item.Value;
				if (time >= item.Key && !tweener.isComplete && !tweener.isKilled) {
					tweener.GoTo(time - item.Key);
				}
			}
			// Appended at growing times, so they come due in order.
			while (!isKilled && callbacksCalled < callbacks.Count && time >= callbacks[callbacksCalled].Key) {
				callbacks[callbacksCalled++].Value();
			}
			if (isKilled) {
				return;
			}
			Updated();
			if (time >= duration && !isKilled) {
				Completed();
			}
		}

		protected override void OnKill()
		{
			foreach (KeyValuePair<float, Tweener> item in items) {
				item.Value.Kill();
			}
		}
	}
}
