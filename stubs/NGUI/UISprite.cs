// Stands in for NGUI's UISprite: a widget showing one named sprite of an atlas.
using UnityEngine;

public class UISprite : UIBasicSprite
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;

	[System.NonSerialized] protected UISpriteData mSprite;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set
		{
			if (mAtlas != value)
			{
				mAtlas = value;
				mSprite = null;
				MarkAsChanged();
			}
		}
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set
		{
			if (mSpriteName != value)
			{
				mSpriteName = value;
				mSprite = null;
				MarkAsChanged();
			}
		}
	}

	public Texture mainTexture { get { return (mAtlas != null) ? mAtlas.texture : null; } }

	/// <summary>
	/// The sprite's borders in atlas pixels: (left, bottom, right, top).
	/// </summary>
	public Vector4 border
	{
		get
		{
			UISpriteData sp = GetAtlasSprite();
			return (sp == null) ? Vector4.zero : new Vector4(sp.borderLeft, sp.borderBottom, sp.borderRight, sp.borderTop);
		}
	}

	UISpriteData GetAtlasSprite ()
	{
		if (mSprite == null && mAtlas != null) mSprite = mAtlas.GetSprite(mSpriteName);
		return mSprite;
	}

	/// <summary>
	/// Gives the widget the sprite's own size in pixels, padding included.
	/// </summary>
	public void MakePixelPerfect ()
	{
		UISpriteData sp = GetAtlasSprite();
		if (sp == null) return;
		float size = (mAtlas != null) ? mAtlas.pixelSize : 1f;
		width = Mathf.RoundToInt((sp.width + sp.paddingLeft + sp.paddingRight) * size);
		height = Mathf.RoundToInt((sp.height + sp.paddingTop + sp.paddingBottom) * size);
	}

	/// <summary>
	/// One quad showing the sprite's rectangle of the atlas texture.
	/// </summary>
	public override void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		UISpriteData sp = GetAtlasSprite();
		Texture tex = mainTexture;
		if (sp == null || tex == null) return;
		mOuterUV = NGUIMath.ConvertToTexCoords(new Rect(sp.x, sp.y, sp.width, sp.height), tex.width, tex.height);
		SimpleFill(verts, uvs, cols);
	}
}
