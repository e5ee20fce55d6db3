/*
 * Draws a sprite as a panel whose four corners are pulled inward by per-corner insets. For the
 * Filled type, it crops the sprite to the widget's aspect instead of stretching it. OnFill first
 * builds the mesh, through OnFillArea for Filled or the base sprite fill otherwise, then adds the
 * insets to the resulting vertices. OnFillArea picks a crop rectangle in atlas pixels through the
 * Fill helpers, which center on the sprite or on its border-free inner area and defer to one
 * another when the crop spills past the sprite.
 */
using System;
using UnityEngine;

public class ComicPanel : UISprite
{
	public Vector2		bottomLeftInset;
	public Vector2		topLeftInset;
	public Vector2		topRightInset;
	public Vector2		bottomRightInset;

	/// <summary>
	/// Scratch buffers reused on every fill: tPos holds the inset offsets for the bottom-left,
	/// top-left, top-right and bottom-right corners in that order, and tUV holds the matching UV
	/// shifts.
	/// </summary>
	private Vector3[]	tPos = new Vector3[4];
	private Vector2[]	tUV = new Vector2[4];

	public override void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		switch (type)
		{
			case Type.Filled:
			{
				OnFillArea(verts, uvs, cols);
				if (verts.size == 0)
					return ;
				break;
			}
			default:
				base.OnFill(verts, uvs, cols);
				break;
		}

		Texture tex = mainTexture;

		if (tex == null) return;

		if (tPos == null || tPos.Length < 4) return;

		if (verts == null || verts.size < 4) return;

		// Each inset points into the panel: x grows on the left corners and shrinks on the right
		// ones, and y grows on the bottom corners and shrinks on the top ones.
		tPos[0].x	= bottomLeftInset.x;
		tPos[0].y	= bottomLeftInset.y;
		tPos[1].x	= topLeftInset.x;
		tPos[1].y	= -topLeftInset.y;
		tPos[2].x	= -topRightInset.x;
		tPos[2].y	= -topRightInset.y;
		tPos[3].x	= -bottomRightInset.x;
		tPos[3].y	= bottomRightInset.y;

		switch (this.type)
		{
			case Type.Simple:
			case Type.Filled:
			{
				// Converts pixels to UV units so the texture moves with each corner instead of
				// stretching; for example, an outer UV width of 0.25 over a 100 px widget gives
				// 0.0025 per pixel, so a 10 px inset shifts the UV by 0.025.
				var _xScale		= mOuterUV.width / width;
				var _yScale		= mOuterUV.height / height;

				var count = 0;
				while (count < 4)
				{
					tUV[count].x	= tPos[count].x * _xScale;
					tUV[count].y	= tPos[count].y * _yScale;
					++count;
				}

				count = 0;
				while (count < 4)
				{
					verts[count]	+= tPos[count];
					uvs[count]		+= tUV[count];
					++count;
				}
				break;
			}

			case Type.Sliced:
			{
				// Sliced vertices come in groups of four, one quad per slice. Corner slices move
				// wholly with one inset, and edge slices take one inset at each end. UVs are left
				// alone so the border art keeps its mapping.
				var count = 0;
				verts[count++]	+= tPos[0];
				verts[count++]	+= tPos[0];
				verts[count++]	+= tPos[0];
				verts[count++]	+= tPos[0];
				verts[count++]	+= tPos[0];
				verts[count++]	+= tPos[1];
				verts[count++]	+= tPos[1];
				verts[count++]	+= tPos[0];
				verts[count++]	+= tPos[1];
				verts[count++]	+= tPos[1];
				verts[count++]	+= tPos[1];
				verts[count++]	+= tPos[1];
				verts[count++]	+= tPos[0];
				verts[count++]	+= tPos[0];
				verts[count++]	+= tPos[3];
				verts[count++]	+= tPos[3];

				// With an invisible center the center quad is absent, so its four vertices, one
				// inset per corner, are only touched when it exists; this keeps the later groups
				// aligned.
				if (centerType != AdvancedType.Invisible)
				{
					var _index = 0;
					while (_index < 4)
					{
						verts[count]	+= tPos[_index++];
						++count;
					}
				}

				verts[count++]	+= tPos[1];
				verts[count++]	+= tPos[1];
				verts[count++]	+= tPos[2];
				verts[count++]	+= tPos[2];
				verts[count++]	+= tPos[3];
				verts[count++]	+= tPos[3];
				verts[count++]	+= tPos[3];
				verts[count++]	+= tPos[3];
				verts[count++]	+= tPos[3];
				verts[count++]	+= tPos[2];
				verts[count++]	+= tPos[2];
				verts[count++]	+= tPos[3];
				verts[count++]	+= tPos[2];
				verts[count++]	+= tPos[2];
				verts[count++]	+= tPos[2];
				verts[count++]	+= tPos[2];
				break;
			}
		}
	}

	void OnFillArea (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		if (mSprite == null) mSprite = atlas.GetSprite(spriteName);
		if (mSprite == null) return;
		if (width <= 0) return;
		if (height <= 0) return;
		if (mSprite.width <= 0) return;
		if (mSprite.height <= 0) return;
		Texture tex = mainTexture;
		if (tex == null) return;

		// Despite its name this is the widget's width-to-height ratio. When it is no wider than
		// the sprite's ratio, the crop keeps the full sprite height and trims the sides; otherwise
		// it keeps the full width and trims top and bottom.
		float height_ratio = (float)width / height;
		float sprite_ratio = (float)mSprite.width / mSprite.height;

		if (height_ratio <= sprite_ratio)
		{
			// For example, a 200x100 sprite on a 100x100 widget has ratio 1, which is at most 2,
			// so the crop is a 100x100 px window centered horizontally on the focus center.
			mOuterUV = FillVerticallyWithSprite(mSprite);
		}
		else
		{
			mOuterUV = FillHorizontallyWithSprite(mSprite);
		}

		// The Fill helpers work in atlas pixels; this turns the rect into texture coordinates
		// before SimpleFill runs.
		mOuterUV = NGUIMath.ConvertToTexCoords(mOuterUV, tex.width, tex.height);
		SimpleFill(verts, uvs, cols);
	}

	Rect FillWithFocus(UISpriteData sprite)
	{
		Vector2 focusSize = FocusSize(sprite);
		// Clamping the focus height to at least 1 keeps the ratio finite when the borders cover
		// the whole height.
		focusSize.y = Mathf.Max(focusSize.y, 1);

		float panelRatio = (float)width / height;
		float focusRatio = focusSize.x / focusSize.y;

		if (panelRatio < focusRatio)
			return FillHorizontallyWithFocus(sprite);
		// fill by vertical
		return FillVerticallyWithFocus(sprite);
	}

	Rect FillHorizontallyWithFocus(UISpriteData sprite)
	{
		Vector2 focusSize = FocusSize(sprite);
		focusSize.y = focusSize.x * height / width;

		Rect result = new Rect(-focusSize.x * 0.5f, -focusSize.y * 0.5f, focusSize.x, focusSize.y);

		result.position += FocusCenter(sprite);

		// keep inside
		float delta = result.yMin - sprite.y;
		if (delta < 0)
			result.position += new Vector2(0, -delta);
		delta = result.yMax - (sprite.y + sprite.height);
		if (delta > 0)
			result.position += new Vector2(0, -delta);

		// if we aren't inside we need to cut
		delta = result.yMin - sprite.y;
		// A rect still past the top edge is taller than the sprite, so the vertical variant is
		// tried instead.
		if (delta < 0)
			result = FillVerticallyWithFocus(sprite);

		return result;
	}

	Rect FillVerticallyWithFocus(UISpriteData sprite)
	{
		Vector2 focusSize = FocusSize(sprite);
		focusSize.x = focusSize.y * width / height;

		Rect result = new Rect(-focusSize.x * 0.5f, -focusSize.y * 0.5f, focusSize.x, focusSize.y);

		result.position += FocusCenter(sprite);

		// keep inside
		float delta = result.xMin - sprite.x;
		if (delta < 0)
			result.position += new Vector2(-delta, 0);
		delta = result.xMax - (sprite.x + sprite.width);
		if (delta > 0)
			result.position += new Vector2(-delta, 0);

		// if we aren't inside we need to cut
		delta = result.xMin - sprite.x;
		if (delta < 0)
			result = FillHorizontallyWithFocus(sprite);

		return result;
	}

	Rect FillHorizontallyWithSprite(UISpriteData sprite)
	{
		Vector2 spriteSize = new Vector2(sprite.width, sprite.height);
		spriteSize.y = spriteSize.x * height / width;

		Rect result = new Rect(-spriteSize.x * 0.5f, -spriteSize.y * 0.5f, spriteSize.x, spriteSize.y);

		// The crop is centered on the sprite's horizontal middle and on the focus center
		// vertically, then nudged back inside the sprite's vertical span.
		result.position += new Vector2(sprite.x + sprite.width * 0.5f, FocusCenter(sprite).y);

		// keep inside
		float delta = result.yMin - sprite.y;
		if (delta < 0)
			result.position += new Vector2(0, -delta);
		delta = result.yMax - (sprite.y + sprite.height);
		if (delta > 0)
			result.position += new Vector2(0, -delta);

		// if we aren't inside we need to cut
		delta = result.yMin - sprite.y;
		if (delta < 0)
			result = FillWithFocus(sprite);

		return result;
	}

	Rect FillVerticallyWithSprite(UISpriteData sprite)
	{
		Vector2 spriteSize = new Vector2(sprite.width, sprite.height);
		spriteSize.x = spriteSize.y * width / height;

		Rect result = new Rect(-spriteSize.x * 0.5f, -spriteSize.y * 0.5f, spriteSize.x, spriteSize.y);

		result.position += new Vector2(FocusCenter(sprite).x, sprite.y + sprite.height * 0.5f);

		// keep inside
		float delta = result.xMin - sprite.x;
		if (delta < 0)
			result.position += new Vector2(-delta, 0);
		delta = result.xMax - (sprite.x + sprite.width);
		if (delta > 0)
			result.position += new Vector2(-delta, 0);

		// if we aren't inside we need to cut
		delta = result.xMin - sprite.x;
		if (delta < 0)
			result = FillWithFocus(sprite);

		return result;
	}

	Vector2 FocusSize(UISpriteData sprite)
	{
		return new Vector2(
				sprite.width - sprite.borderLeft - sprite.borderRight,
				sprite.height - sprite.borderTop - sprite.borderBottom
				);
	}

	// center is expressed in pixels, local to sprite
	Vector2 FocusCenter(UISpriteData sprite)
	{
		Vector2 result = Vector2.zero;
		// This is the midpoint of the inner span, offset by the sprite's position; for example, x
		// 10, width 100 and borders 20 and 10 give (20 + 100 - 10) * 0.5 + 10 = 65, the middle of
		// 30..100.
		result.x = sprite.borderLeft + sprite.width - sprite.borderRight;
		result.x = result.x * 0.5f + sprite.x;
		result.y = sprite.borderTop + mSprite.height - sprite.borderBottom;
		result.y = result.y * 0.5f + sprite.y;

		return result;
	}
}
