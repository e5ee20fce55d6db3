/*
 * Exposes one mutable static integer identifier, moduleId, for the TaltaDor.Clock namespace.
 */
namespace TaltaDor.Clock{
public static class ClockConstants {
	public static int moduleId = 1008;
}
}
