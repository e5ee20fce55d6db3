// Stands in for NGUI's UIAtlas: a list of named sprites laid out on one texture (the material's).
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public Material spriteMaterial;
	public List<UISpriteData> spriteList = new List<UISpriteData>();
	public float pixelSize = 1f;
	public bool premultipliedAlpha = false;

	public Texture texture { get { return (spriteMaterial != null) ? spriteMaterial.mainTexture : null; } }

	/// <summary>
	/// The sprite with exactly this name, or null.
	/// </summary>
	public UISpriteData GetSprite (string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		for (int i = 0; i < spriteList.Count; ++i)
			if (spriteList[i].name == name) return spriteList[i];
		return null;
	}

	/// <summary>
	/// Names of the sprites whose name contains match, in list order.
	/// </summary>
	public BetterList<string> GetListOfSprites (string match)
	{
		BetterList<string> names = new BetterList<string>();
		if (string.IsNullOrEmpty(match)) return names;
		for (int i = 0; i < spriteList.Count; ++i)
		{
			string name = spriteList[i].name;
			if (!string.IsNullOrEmpty(name) && name.Contains(match)) names.Add(name);
		}
		return names;
	}
}
