// Stand-in for HOTween (Holoville.HOTween): what tweeners and sequences share: play state,
// callbacks, killing and waiting for the end.
using System.Collections;

namespace Holoville.HOTween
{
	public abstract class ABSTweenComponent
	{
		internal UpdateType updateType;
		internal bool autoKill = true;
		internal bool isPaused;
		internal bool isComplete;
		internal bool isKilled;
		// Owned by a sequence, which drives and kills it.
		internal bool inSequence;
		// Time since the start, delay included.
		internal float time;
		internal TweenDelegate.TweenCallback onUpdate;
		internal TweenDelegate.TweenCallbackWParms onUpdateWParms;
		internal object[] onUpdateParms;
		internal TweenDelegate.TweenCallback onComplete;
		internal TweenDelegate.TweenCallbackWParms onCompleteWParms;
		internal object[] onCompleteParms;

		public void Play()
		{
			isPaused = false;
		}

		public void Kill()
		{
			if (isKilled) {
				return;
			}
			isKilled = true;
			HOTween.Remove(this, true);
			OnKill();
		}

		/// <summary>For StartCoroutine: runs until the tween completes or is killed.</summary>
		public IEnumerator WaitForCompletion()
		{
			while (!isComplete && !isKilled) {
				yield return null;
			}
		}

		public void ApplyCallback(CallbackType p_type, TweenDelegate.TweenCallback p_callback)
		{
			// OnComplete is the only callback type.
			onComplete = p_callback;
			onCompleteWParms = null;
		}

		internal void Update(float p_delta)
		{
			if (!isPaused && !isComplete && !isKilled) {
				GoTo(time + p_delta);
			}
		}

		/// <summary>Moves the tween to the given time since its start, delay included.</summary>
		internal abstract void GoTo(float p_time);

		protected virtual void OnKill()
		{
		}

		protected void Updated()
		{
			Call(onUpdate, onUpdateWParms, onUpdateParms);
		}

		protected void Completed()
		{
			isComplete = true;
			Call(onComplete, onCompleteWParms, onCompleteParms);
			if (autoKill && !inSequence) {
				Kill();
			}
		}

		void Call(TweenDelegate.TweenCallback p_callback, TweenDelegate.TweenCallbackWParms p_callbackWParms, object[] p_parms)
		{
			if (p_callback != null) {
				p_callback();
			}
			if (p_callbackWParms != null) {
				p_callbackWParms(new TweenEvent(p_parms));
			}
		}
	}
}
