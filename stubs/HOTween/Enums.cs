// Stand-in for HOTween (Holoville.HOTween): its enums, with the values the game uses.
namespace Holoville.HOTween
{
	public enum EaseType
	{
		Linear,
		EaseInSine,
		EaseInOutSine,
		EaseOutQuad,
		EaseInOutQuad,
		EaseInExpo,
		EaseOutCirc,
		EaseInOutBounce,
	}

	public enum LoopType
	{
		/// <summary>Every loop plays forward (the default).</summary>
		Restart,
		/// <summary>Every other loop plays backward.</summary>
		Yoyo,
	}

	public enum UpdateType
	{
		/// <summary>On the frame's Update, with scaled time (the default).</summary>
		Update,
		/// <summary>On the frame's Update, with real time, whatever the time scale.</summary>
		TimeScaleIndependentUpdate,
	}

	public enum CallbackType
	{
		OnComplete,
	}
}
