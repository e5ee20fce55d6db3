/// <summary>
/// Helpers on strings.
/// </summary>
public static class StringExtensions
{
	/// <summary>
	/// The string with its first character in upper case: "knight" gives "Knight".
	/// </summary>
	public static string UppercaseFirst(this string s)
	{
		if (string.IsNullOrEmpty(s))
		{
			return s;
		}
		return char.ToUpper(s[0]) + s.Substring(1);
	}

	/// <summary>
	/// The last part of a path: "Assets/Heroes/knight.prefab" gives "knight.prefab".
	/// </summary>
	public static string Filename(this string path)
	{
		return path.Substring(path.LastIndexOfAny(new char[] { '/', '\\' }) + 1);
	}
}
