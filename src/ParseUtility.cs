using System;

/// <summary>
/// Enum values from their names, ignoring case.
/// </summary>
public static class ParseUtility
{
	/// <summary>
	/// Throws when the name is not one of the enum's.
	/// </summary>
	public static object ParseEnum(Type enumType, string name)
	{
		return Enum.Parse(enumType, name, true);
	}

	/// <summary>
	/// Leaves result as it was and gives false when the name is not one of the enum's.
	/// </summary>
	public static bool TryParseEnum<T>(string name, ref T result) where T : struct
	{
		T parsed;
		if (!Enum.TryParse<T>(name, true, out parsed) || !Enum.IsDefined(typeof(T), parsed))
		{
			return false;
		}
		result = parsed;
		return true;
	}
}
