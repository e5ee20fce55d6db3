/*
 * Bevels one corner of a UITiledTexture fill, cutting a diagonal mCutoff pixels long on each side.
 * The base fill is shortened by mCutoff on the cut side, a strip refills that band minus the
 * corner square, and a diamond quad fills the triangle under the diagonal. The UV shifts come from
 * mScale times mCutoff, and the cut band is taken out of mRect.
 */
using UnityEngine;

// based on NGUI 2.0.6 UITiledTexture, handling exotic widgets is cumbersome
public class CorneredTexture : UITiledTexture
{
	public enum Corner
	{
		TopLeft = 0x00,
		TopRight = 0x01,
		BotLeft = 0x02,
		BotRight = 0x03,
	}
	[SerializeField][HideInInspector] public Corner mCorner = Corner.TopLeft;
	[SerializeField][HideInInspector] public int mCutoff = 25;

	public override void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		Vector4 dr = drawingDimensions;
		var oDim = dr;

		// Scaling mCutoff by mScale gives the UV shift that pairs with the mCutoff-pixel vertex
		// moves below.
		Vector2 percent_cutoff = mScale * mCutoff;

		// bot holds for TopLeft and TopRight and moves the top vertices 1 and 2 down; right holds
		// for the corners with the low bit set.
		bool bot = (mCorner < Corner.BotLeft);
		bool right = (mCorner & Corner.TopRight) == Corner.TopRight;

		// draw base: 0 v, 1 ^, free: 0 ^, 1 v
		base.OnFill(verts, uvs, cols);
		// cols[0] is read with no size check, so the base fill has to have produced at least one
		// vertex.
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

		// uvs1 starts as the whole mRect and is cut down to the removed band, while mRect still
		// supplies the outer edge coordinates for the diamond.
		Rect uvs1 = mRect;

		if ( bot ) {
			dr.y = dr.w - mCutoff;
			uvs1.y += uvs1.height - percent_cutoff.y;
			uvs1.height = percent_cutoff.y;
		}
		else {
			dr.w = dr.y + mCutoff;
			uvs1.height = percent_cutoff.y;
		}

		if ( right ) {
			// Leaving out mCutoff pixels on the chosen side forms the corner square that the
			// diamond quad covers.
			dr.z -= mCutoff;
			uvs1.width -= percent_cutoff.x;
		}
		else {
			dr.x += mCutoff;
			uvs1.x += percent_cutoff.x;
			uvs1.width -= percent_cutoff.x;
		}

		verts.Add(new Vector3(dr.x, dr.y));
		verts.Add(new Vector3(dr.x, dr.w));
		verts.Add(new Vector3(dr.z, dr.w));
		verts.Add(new Vector3(dr.z, dr.y));
		uvs.Add(new Vector2(uvs1.xMin, uvs1.yMin));
		uvs.Add(new Vector2(uvs1.xMin, uvs1.yMax));
		uvs.Add(new Vector2(uvs1.xMax, uvs1.yMax));
		uvs.Add(new Vector2(uvs1.xMax, uvs1.yMin));
		AddCols(col, cols);


		// For example, BotLeft over 0,0 to 100,50 with cutoff 10 raises the base to y 10 and puts
		// the strip over x 10..100, y 0..10. The diamond at (10,0), (0,10), (20,10), (10,20)
		// leaves the bevel from (10,0) to (0,10).
		if ( bot ) {
			if ( right ) {
				// bot rights
				verts.Add(new Vector3(dr.z, dr.w));
				verts.Add(new Vector3(oDim.z, dr.y));
				verts.Add(new Vector3(dr.z - mCutoff, dr.w - mCutoff));
				verts.Add(new Vector3(oDim.z - mCutoff, dr.y - mCutoff));
				uvs.Add(new Vector2(uvs1.xMax, uvs1.yMax));
				uvs.Add(new Vector2(mRect.xMax, uvs1.yMin));
				uvs.Add(new Vector2(uvs1.xMax - percent_cutoff.x, uvs1.yMax - percent_cutoff.y));
				uvs.Add(new Vector2(mRect.xMax - percent_cutoff.x, uvs1.yMin - percent_cutoff.y));
			}
			else {
				// bot left
				verts.Add(new Vector3(dr.x, dr.w));
				verts.Add(new Vector3(oDim.x, dr.y));
				verts.Add(new Vector3(oDim.x + mCutoff, dr.y - mCutoff));
				verts.Add(new Vector3(dr.x + mCutoff, dr.w - mCutoff));
				uvs.Add(new Vector2(uvs1.xMin, uvs1.yMax));
				uvs.Add(new Vector2(mRect.xMin, uvs1.yMin));
				uvs.Add(new Vector2(mRect.xMin + percent_cutoff.x, uvs1.yMin - percent_cutoff.y));
				uvs.Add(new Vector2(uvs1.xMin + percent_cutoff.x, uvs1.yMax - percent_cutoff.y));
			}
		}
		else {
			if ( right ) {
				// top right
				verts.Add(new Vector3(oDim.z, dr.w));
				verts.Add(new Vector3(dr.z, dr.y));
				verts.Add(new Vector3(dr.z - mCutoff, dr.y + mCutoff));
				verts.Add(new Vector3(oDim.z - mCutoff, dr.w + mCutoff));
				uvs.Add(new Vector2(mRect.xMax, uvs1.yMax));
				uvs.Add(new Vector2(uvs1.xMax, uvs1.yMin));
				uvs.Add(new Vector2(uvs1.xMax - percent_cutoff.x, uvs1.yMin + percent_cutoff.y));
				uvs.Add(new Vector2(mRect.xMax - percent_cutoff.x, uvs1.yMax + percent_cutoff.y));
			}
			else {
				// top left
				verts.Add(new Vector3(dr.x, dr.y));
				verts.Add(new Vector3(oDim.x, dr.w));
				verts.Add(new Vector3(dr.x + mCutoff, dr.y + mCutoff));
				verts.Add(new Vector3(oDim.x + mCutoff, dr.w + mCutoff));
				uvs.Add(new Vector2(uvs1.xMin, uvs1.yMin));
				uvs.Add(new Vector2(mRect.xMin, uvs1.yMax));
				uvs.Add(new Vector2(uvs1.xMin + percent_cutoff.x, uvs1.yMin + percent_cutoff.y));
				uvs.Add(new Vector2(mRect.xMin + percent_cutoff.x, uvs1.yMax + percent_cutoff.y));
			}
		}
		AddCols(col, cols);
	}

	/// <summary>
	/// One color per added vertex keeps cols the same length as verts.
	/// </summary>
	void AddCols(Color32 col, BetterList<Color32> cols)
	{
		cols.Add(col);
		cols.Add(col);
		cols.Add(col);
		cols.Add(col);
	}
}
