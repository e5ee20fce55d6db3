// Stands in for NGUI's UITexture: a widget showing a rectangle (mRect, in UV space) of a texture.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	[SerializeField] protected Rect mRect = new Rect(0f, 0f, 1f, 1f);

	/// <summary>
	/// One quad showing mRect of the texture.
	/// </summary>
	public override void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		mOuterUV = mRect;
		SimpleFill(verts, uvs, cols);
	}
}
