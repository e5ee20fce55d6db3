using System.Text;
using UnityEngine;

/// <summary>
/// Seeds the font glyph caches: each label under a root prints a whole character class once, so
/// its font makes those glyphs at load time instead of on first show.
/// </summary>
public class FontPrecache : PerSceneSingleton<FontPrecache>
{
	public enum Class
	{
		Ascii,
	}

	public void Add(GameObject root, Class characters)
	{
		string all = Characters(characters);
		foreach (UILabel label in root.GetComponentsInChildren<UILabel>(true))
		{
			string shown = label.text;
			label.text = all;
			label.text = shown;
		}
	}

	static string Characters(Class characters)
	{
		// Ascii: the printable characters, space to tilde.
		StringBuilder sb = new StringBuilder();
		for (char c = ' '; c <= '~'; ++c)
		{
			sb.Append(c);
		}
		return sb.ToString();
	}
}
