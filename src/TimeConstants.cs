/// <summary>
/// Lengths of time in the units that the game's timestamps use (milliseconds).
/// </summary>
public static class TimeConstants
{
	public const long MillisecondsInADay = 24L * 60 * 60 * 1000;
}
