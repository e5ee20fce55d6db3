using UnityEngine;
using TaltaDor.DataModel;

/// <summary>
/// The RarityColor component colors its widget by rarity,
/// starting with Rarity.R1 at Start().
/// </summary>
[RequireComponent(typeof(UIWidget))]
public class RarityColor : MonoBehaviour
{
	UIWidget target;
	
	void Start()
	{
		target = GetComponent<UIWidget>();
		// Until SetRarity is called again, the widget shows the R1 colour.
		SetRarity(Rarity.R1);
	}
	
	public void SetRarity(Rarity rarity)
	{
		if (target == null) return;
		var settings = PerSceneSingleton<RaritySettings>.FindInstance();
		// Does nothing when no RaritySettings is in the scene, so the widget keeps its current
		// colour.
		if (settings == null) return;
		
		target.color = settings.GetFillColor(rarity);
		
		// outlined labels get the same color as their outline.
		UILabel label = target.GetComponent<UILabel>();
		if (label != null && label.effectStyle == UILabel.Effect.Outline)
		{
			label.effectColor = target.color;
		}
	}
}
