/*
 * Draws a Simple sprite with one corner bevelled off by a diagonal mCutoff pixels long on each
 * side; other sprite types draw unchanged. The base quad is shortened by mCutoff on the cut side.
 * A strip then fills that band except for the corner square, and a diamond quad centred on the
 * square's inner corner fills the triangle under the bevel. Every added vertex reuses the first
 * vertex's color.
 */
using System;
using UnityEngine;

// based on NGUI 2.0.6 UISprite, handling exotic widgets is cumbersome
public class CorneredPanel : UISprite
{
	public enum Corner
	{
		TopLeft = 0x00,
		TopRight = 0x01,
		BotLeft = 0x02,
		BotRight = 0x03,
	}
	[HideInInspector][SerializeField] public Corner mCorner = Corner.TopLeft;
	[HideInInspector][SerializeField] public int mCutoff = 25;

	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		if (type != Type.Simple)
		{
			base.OnFill(verts, uvs, cols);
			return;
		}

		Vector4 dr = drawingDimensions;
		var oDim = dr;

		// This is the UV span of mCutoff pixels on each axis, built from the UV size of one widget
		// pixel.
		Vector2 percent_cutoff = new Vector2(mOuterUV.width/width, mOuterUV.height/height) * mCutoff;

		// bot is true for TopLeft and TopRight, which lower the quad's top vertices 1 and 2; the
		// bottom corners raise vertices 0 and 3 instead. right is set by the low bit, so it holds
		// for TopRight and BotRight.
		bool bot = (mCorner < Corner.BotLeft);
		bool right = (mCorner & Corner.TopRight) == Corner.TopRight;
		

		// draw base: 0 v, 1 ^, free: 0 ^, 1 v
		base.OnFill(verts, uvs, cols);
		// Nothing was drawn, so there is no color to copy and no quad to cut.
		if ( cols.size <= 0 ) return;
		var col = cols[0];

		// if cut off bot: 0 v, 1 ^, free: 0 ^, 1 v
		if ( bot ) {
			verts.buffer[1].y -= mCutoff;
			verts.buffer[2].y -= mCutoff;
			uvs.buffer[1].y -= percent_cutoff.y;
			uvs.buffer[2].y -= percent_cutoff.y;
		}
		else {
			// turned off: 0 ^, 1 v, free: 1 v, 3 ^
			verts.buffer[0].y += mCutoff;
			verts.buffer[3].y += mCutoff;
			uvs.buffer[0].y += percent_cutoff.y;
			uvs.buffer[3].y += percent_cutoff.y;
		}


		Rect uvs1 = mOuterUV;
		Rect uvs2 = uvs1; // for cut off

		// Turns dr and uvs2 into the mCutoff-pixel band that was removed, minus the corner square
		// on the chosen side.
		if ( bot ) {
			dr.y = dr.w - mCutoff;
			uvs2.y += uvs2.height - percent_cutoff.y;
			uvs2.height = percent_cutoff.y;
		}
		else {
			dr.w = dr.y + mCutoff;
			uvs2.height = percent_cutoff.y;
		}

		if ( right ) {
			dr.z -= mCutoff;
			uvs2.width -= percent_cutoff.x;
		}
		else {
			dr.x += mCutoff;
			uvs2.x += percent_cutoff.x;
			uvs2.width -= percent_cutoff.x;
		}

		verts.Add(new Vector3(dr.x, dr.y));
		verts.Add(new Vector3(dr.x, dr.w));
		verts.Add(new Vector3(dr.z, dr.w));
		verts.Add(new Vector3(dr.z, dr.y));
		uvs.Add(new Vector2(uvs2.xMin, uvs2.yMin));
		uvs.Add(new Vector2(uvs2.xMin, uvs2.yMax));
		uvs.Add(new Vector2(uvs2.xMax, uvs2.yMax));
		uvs.Add(new Vector2(uvs2.xMax, uvs2.yMin));
		AddCols(col, cols);


		// For example, drawing 0,0 to 100,50 with cutoff 10 and TopRight gives a strip over x
		// 0..90, y 40..50, and a diamond at (90,50), (100,40), (80,40), (90,30). Its UVs track its
		// positions, so the parts overlapping the strip and base redraw the same texels. Only the
		// bevel from (90,50) to (100,40) changes the outline.
		if ( bot ) {
			if ( right ) {
				// bot rights: 0 v, 1 ', free: 0, 1 
				verts.Add(new Vector3(dr.z, dr.w));
				verts.Add(new Vector3(oDim.z, dr.y));
				verts.Add(new Vector3(dr.z - mCutoff, dr.w - mCutoff));
				verts.Add(new Vector3(oDim.z - mCutoff, dr.y - mCutoff));
				uvs.Add(new Vector2(uvs2.xMax, uvs2.yMax));
				uvs.Add(new Vector2(uvs1.xMax, uvs2.yMin));
				uvs.Add(new Vector2(uvs2.xMax - percent_cutoff.x, uvs2.yMax - percent_cutoff.y));
				uvs.Add(new Vector2(uvs1.xMax - percent_cutoff.x, uvs2.yMin - percent_cutoff.y));
			}
			else {
				// bot left: 0 ^, 1 ', free: 1, 3
				verts.Add(new Vector3(dr.x, dr.w));
				verts.Add(new Vector3(oDim.x, dr.y));
				verts.Add(new Vector3(oDim.x + mCutoff, dr.y - mCutoff));
				verts.Add(new Vector3(dr.x + mCutoff, dr.w - mCutoff));
				uvs.Add(new Vector2(uvs2.xMin, uvs2.yMax));
				uvs.Add(new Vector2(uvs1.xMin, uvs2.yMin));
				uvs.Add(new Vector2(uvs1.xMin + percent_cutoff.x, uvs2.yMin - percent_cutoff.y));
				uvs.Add(new Vector2(uvs2.xMin + percent_cutoff.x, uvs2.yMax - percent_cutoff.y));

			}
		}
		else {
			if ( right ) {
				// top right: 0, 1
				verts.Add(new Vector3(oDim.z, dr.w));
				verts.Add(new Vector3(dr.z, dr.y));
				verts.Add(new Vector3(dr.z - mCutoff, dr.y + mCutoff));
				verts.Add(new Vector3(oDim.z - mCutoff, dr.w + mCutoff));
				uvs.Add(new Vector2(uvs1.xMax, uvs2.yMax));
				uvs.Add(new Vector2(uvs2.xMax, uvs2.yMin));
				uvs.Add(new Vector2(uvs2.xMax - percent_cutoff.x, uvs2.yMin + percent_cutoff.y));
				uvs.Add(new Vector2(uvs1.xMax - percent_cutoff.x, uvs2.yMax + percent_cutoff.y));
			}
			else {
				// top left: 0 v, 1, free: 1, 2
				verts.Add(new Vector3(dr.x, dr.y));
				verts.Add(new Vector3(oDim.x, dr.w));
				verts.Add(new Vector3(dr.x + mCutoff, dr.y + mCutoff));
				verts.Add(new Vector3(oDim.x + mCutoff, dr.w + mCutoff));
				uvs.Add(new Vector2(uvs2.xMin, uvs2.yMin));
				uvs.Add(new Vector2(uvs1.xMin, uvs2.yMax));
				uvs.Add(new Vector2(uvs2.xMin + percent_cutoff.x, uvs2.yMin + percent_cutoff.y));
				uvs.Add(new Vector2(uvs1.xMin + percent_cutoff.x, uvs2.yMax + percent_cutoff.y));
			}
		}
		AddCols(col, cols);
	}

	/// <summary>
	/// Adds one color per vertex of a four-vertex quad so that cols stays in step with verts.
	/// </summary>
	void AddCols(Color32 col, BetterList<Color32> cols)
	{
		cols.Add(col);
		cols.Add(col);
		cols.Add(col);
		cols.Add(col);
	}
}
