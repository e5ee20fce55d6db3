using TaltaDor.DataModel;
using UnityEngine;

/// <summary>
/// The RaritySettings singleton simply holds color values and
/// which icons to show.
/// </summary>
public class RaritySettings : PerSceneSingleton<RaritySettings>
{
	/// <summary>
    /// Fill colors for each corresponding Rarity enum, starting with <seealso cref="Rarity.R1"/>.
	/// Clamped to the bounds of the array.
    /// </summary>
	public Color[] fillColors;
	
	/// <summary>
	/// The total count of icons for characters without specified max rarities.
	/// </summary>
	public int defaultIconCount = 5;
	
	/// <summary>
	/// The on icon sprite name. In bottom.atlas
	/// 
	/// Unused in Character Info screen
	/// </summary>
	public string onIcon = "icon_rarity_on";
	
	/// <summary>
	/// The off icon sprite name. In bottom.atlas.
	/// 
	/// Unused in Character Info screen
	/// </summary>
	public string offIcon = "icon_rarity_off";
	
	/// <summary>
	/// Returns the fill color for the specified Rarity, clamping
	/// it to the number of fill colors.
	/// </summary>
	public Color GetFillColor(Rarity rarity)
	{
		// Rarity values are treated as 1-based, e.g. R1 is index 0; an empty fillColors array
		// throws.
		int index = (int)rarity;
		index -= 1;
		if (index < 0) index = 0;
		// Values past the end reuse the last colour, e.g. 7 with 5 colours gives index 4.
		if (index >= fillColors.Length) index = fillColors.Length - 1;
		return fillColors[index];
	}
}
