// Stand-in for HOTween (Holoville.HOTween): the fluent settings of a tween: the properties to
// move, ease, delay, loops, update type and callbacks.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Holoville.HOTween
{
	public class TweenParms
	{
		internal struct PropData
		{
			internal string name;
			internal object value;
			internal bool isRelative;
		}

		internal readonly List<PropData> props = new List<PropData>();
		internal EaseType easeType = HOTween.defEaseType;
		internal float delay;
		internal int loops = 1;
		internal LoopType loopType;
		internal UpdateType updateType;
		internal bool autoKill = true;
		internal TweenDelegate.TweenCallback onUpdate;
		internal TweenDelegate.TweenCallbackWParms onUpdateWParms;
		internal object[] onUpdateParms;
		internal TweenDelegate.TweenCallback onComplete;
		internal TweenDelegate.TweenCallbackWParms onCompleteWParms;
		internal object[] onCompleteParms;

		public TweenParms Prop(string p_propName, object p_endVal)
		{
			return Prop(p_propName, p_endVal, false);
		}

		/// <summary>Relative: the value is added to the property's value at the start.</summary>
		public TweenParms Prop(string p_propName, object p_endVal, bool p_isRelative)
		{
			props.Add(new PropData { name = p_propName, value = p_endVal, isRelative = p_isRelative });
			return this;
		}

		public TweenParms Ease(EaseType p_easeType)
		{
			easeType = p_easeType;
			return this;
		}

		public TweenParms Delay(float p_delay)
		{
			delay = p_delay;
			return this;
		}

		/// <summary>-1 loops forever.</summary>
		public TweenParms Loops(int p_loops, LoopType p_loopType)
		{
			loops = p_loops;
			loopType = p_loopType;
			return this;
		}

		public TweenParms UpdateType(UpdateType p_updateType)
		{
			updateType = p_updateType;
			return this;
		}

		public TweenParms AutoKill(bool p_active)
		{
			autoKill = p_active;
			return this;
		}

		// The priority settles a parameterless "delegate { }", which fits both forms, as the
		// library's own compiler did.
		[OverloadResolutionPriority(1)]
		public TweenParms OnUpdate(TweenDelegate.TweenCallback p_function)
		{
			onUpdate = p_function;
			onUpdateWParms = null;
			return this;
		}

		public TweenParms OnUpdate(TweenDelegate.TweenCallbackWParms p_function, params object[] p_funcParms)
		{
			onUpdate = null;
			onUpdateWParms = p_function;
			onUpdateParms = p_funcParms;
			return this;
		}

		[OverloadResolutionPriority(1)]
		public TweenParms OnComplete(TweenDelegate.TweenCallback p_function)
		{
			onComplete = p_function;
			onCompleteWParms = null;
			return this;
		}

		public TweenParms OnComplete(TweenDelegate.TweenCallbackWParms p_function, params object[] p_funcParms)
		{
			onComplete = null;
			onCompleteWParms = p_function;
			onCompleteParms = p_funcParms;
			return this;
		}
	}
}
