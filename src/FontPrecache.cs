using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Seeds the glyph cache with a whole character class for the labels under a root, so that the
/// HUD's first texts don't stall on building glyphs. Each label's text gets the class's characters
/// once, through its processed text.
/// </summary>
public class FontPrecache : PerSceneSingleton<FontPrecache>
{
    public enum Class
    {
        Ascii,
    }

    private readonly HashSet<UILabel> seeded = new HashSet<UILabel>();

    public void Add(GameObject root, Class characters)
    {
        string glyphs = Characters(characters);
        foreach (UILabel label in root.GetComponentsInChildren<UILabel>(true))
        {
            if (seeded.Add(label))
            {
                // Laying the class out once makes the label's font build every glyph in it.
                string text = label.text;
                label.text = glyphs;
                string laidOut = label.processedText;
                label.text = text;
            }
        }
    }

    private static string Characters(Class characters)
    {
        StringBuilder glyphs = new StringBuilder();
        for (char c = ' '; c <= '~'; c++)
        {
            glyphs.Append(c);
        }
        return glyphs.ToString();
    }
}
