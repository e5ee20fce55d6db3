using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Helpers on strings: case changes (names into localization keys), parts of paths, and whether a
/// text has a format item ("{0}") to fill.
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

	/// <summary>
	/// "EventDetail" gives "event_detail".
	/// </summary>
	public static string CamelCaseToUnderscore(this string name)
	{
		StringBuilder result = new StringBuilder(name.Length + 4);
		for (int i = 0; i < name.Length; i++)
		{
			char c = name[i];
			if (char.IsUpper(c))
			{
				if (i > 0 && name[i - 1] != '_')
				{
					result.Append('_');
				}
				result.Append(char.ToLowerInvariant(c));
			}
			else
			{
				result.Append(c);
			}
		}
		return result.ToString();
	}

	public static string NoTrailingSlash(this string path)
	{
		return path.TrimEnd('/');
	}

	/// <summary>
	/// The whole number that the text holds; 0 when it holds none.
	/// </summary>
	public static int ParseInt(this string text)
	{
		int value;
		int.TryParse(text, out value);
		return value;
	}

	public static bool HasFormatSpecifier(this string text)
	{
		return text != null && Regex.IsMatch(text, @"\{\d+(,-?\d+)?(:[^}]*)?\}");
	}
}
