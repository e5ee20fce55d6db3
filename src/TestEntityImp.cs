/*
 * Entity view that draws nothing and only logs StartPlay and ShowDamage calls with their
 * arguments.
 */
using TaltaDor.DataModel;
using TaltaDor.Game;

/// <summary>
/// Monitor.
/// </summary>
public class TestEntityImp : GUIEntityInterface
{
	public override void StartPlay()
	{
		Log.Debug("{0}.StartPlay()", this);
	}

	public override void ShowDamage(int baseValue, int enhancedValue, DamageAffinity affinity, DamageFlavor flavor)
	{
		Log.Debug("{0}.ShowDamage({1}, {2}, {3}, {4})", this, baseValue, enhancedValue, affinity, flavor);
	}
}
