/*
 * A UITexture whose UV rect is sized from the widget dimensions times scale just before geometry
 * is filled, with offset moving the rect origin; both setters mark the widget changed only when
 * the value differs.
 */
using UnityEngine;

/// <summary>
/// Texture rendered by the UITiledTexture.
/// </summary>

public class UITiledTexture : UITexture
{
	[HideInInspector][SerializeField] protected Vector2 mScale = new Vector2(0.1f,0.1f);
	public Vector2 offset
	{
		get 
		{
			return mRect.position; 
		}
		set 
		{ 
			if (mRect.position != value)
			{
				mRect.position = value;
				MarkAsChanged();
			}
		}
	}

	public Vector2 scale
	{
		get 
		{ 
			return mScale; 
		}
		set 
		{ 
			if (mScale != value) 
			{ 
				mScale = value; 
				MarkAsChanged(); 
			}
		}
	}

    public override void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        // Example: a 200 by 100 widget with scale 0.1 gets a UV rect of 20 by 10 units.
        mRect.width  = width  * mScale.x;
        mRect.height = height * mScale.y;
        base.OnFill(verts, uvs, cols);
    }

}
