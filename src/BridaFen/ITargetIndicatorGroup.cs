namespace BridaFen
{
	/// <summary>
	/// A group of on-screen target indicators that TargetIndicatorManager updates every frame and
	/// disposes of when it goes.
	/// </summary>
	public interface ITargetIndicatorGroup
	{
		void UpdateIndicators();

		void Dispose();
	}
}
