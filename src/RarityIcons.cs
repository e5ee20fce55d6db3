using UnityEngine;
using TaltaDor.DataModel;

/// <summary>
/// The RarityIcons component controls how many star icons to display
/// and whether they are full or hollow. Also provides an updatable tooltip
/// listing rarity's max level.
/// </summary>

public class RarityIcons : MonoBehaviour
{
	/// <summary>
    /// The game object to clone when rendering star icons.
    /// If it has no UISprite itself, the one in its children is set.
    /// </summary>
    public GameObject template;
	
	
	/// <summary>
	/// The tooltip labels; prefer CharacterInfoDisplay instead!
    /// Only one max level text appears, not two.
	/// </summary>
	[System.ObsoleteAttribute("Use CharacterInfoDisplay instead")]
	public UILabel maxLevel;


    /// <summary>
    /// The grid to reposition; if null, taken from the template's parent.
    /// </summary>
    public UIGrid grid;

    
	/// <summary>
    /// The <seealso cref="Rarity"/> to set to by default.
    /// </summary>
    public Rarity defaultRarity = Rarity.R1;

	
	void Awake()
	{
		// The template stays hidden; only clones made from it are shown.
		template.SetActive(false);
        if (grid == null)
        {
            // Assumes the template has a parent; a root-level template would throw here.
            grid = template.transform.parent.GetComponent<UIGrid>();
        }
        
        if (PerSceneSingleton<RaritySettings>.FindInstance() != null)
        {
			// Here the enum value is used directly as the lit count, with no clamping to at least
			// 1 as SetRarity does.
			InitializeIcons(PerSceneSingleton<RaritySettings>.Instance.defaultIconCount, (int)defaultRarity);
		}
	}

    /// <summary>
    /// Sets the rarity, lighting one star icon per rarity level.
    /// Shows at least as many icons as the rarity value.
    /// </summary>
    public void SetRarity(Rarity rarity)
	{
		// nothing to do without rarity settings
		if (PerSceneSingleton<RaritySettings>.Instance == null)
		{
			return;
		}
		
		RarityEntry rarityEntry;
		
		// Lit stars equal the rarity's integer value, with a minimum of 1, so R3 (value 3) lights
		// three stars.
		int litCount = (int)rarity;
		if (litCount < 1)
		{
			litCount = 1;
		}
		
		int totalCount = PerSceneSingleton<RaritySettings>.Instance.defaultIconCount;
		// The total grows to fit the lit stars, e.g. a value of 7 with defaultIconCount 5 gives 7
		// stars, all lit.
		if (totalCount < litCount)
		{
			totalCount = litCount;
		}
		InitializeIcons(totalCount, litCount);
		
		if (grid != null)
		{
			grid.Reposition();
		}

		if ( maxLevel != null && Model.Instance.Rarity.TryGetValue( rarity, out rarityEntry ) )
		{
			maxLevel.text = rarityEntry.MaxLevel.ToString();
		}
		
		defaultRarity = rarity;
	}

	void InitializeIcons(int countTotal, int countLit)
	{
		string iconOn = PerSceneSingleton<RaritySettings>.Instance.onIcon;
		string iconOff = PerSceneSingleton<RaritySettings>.Instance.offIcon;
		
		int iterator = 0;
		foreach (var item in HierarchyExtensions.CreateOrInstantiateAsTemplate(template, countTotal, "item{0:00}"))
		{
			iterator++;
			UISprite sprite = item.GetComponent<UISprite>();
			if (sprite == null)
			{
				sprite = item.GetComponentInChildren<UISprite>();
			}
			
			if (sprite != null)
			{
				// The counter is 1-based, so with countLit 2 the first two items are on and the
				// rest are off.
				sprite.spriteName = (iterator <= countLit) ? iconOn : iconOff;
			}
			else
			{
				Log.Warning("{0} star #{1} image is null", name, iterator);
			}
		}
	}
}
