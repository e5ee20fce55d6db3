/*
 * Draws a sprite scaled to cover its widget rectangle around a chosen focal point, cropping
 * whatever does not fit. OnFill measures the sprite's padded pixel rectangle and the widget's
 * drawing rectangle, then shifts both so the centre of the sprite's inner, non-border region and
 * the focalPoint spot of the widget sit at the origin. MoveToFill then picks a scale and offset
 * through CalcPixelPerfect. OnFill shifts everything back, trims padding and clips any overhang,
 * moving the UVs by the same amount in texture pixels, and hands the result to SimpleFill through
 * the drawingDimensions override.
 */
using UnityEngine;

public class AutoLayoutPanel : UISprite
{
	protected Vector4 myDrawingDimensions;
	/// <summary>
	/// Unshifted widget drawing rectangle (left, bottom, right, top); the clipping step at the end
	/// of OnFill compares the final rectangle against it.
	/// </summary>
	protected Vector4 orgDrawinDimensions;
	/// <summary>
	/// The same rectangle translated so targetFocalPoint is at the origin; MoveToFill and
	/// ScaleToFill measure their scales against it.
	/// </summary>
	protected Vector4 baseDrawingDimensions;
	protected Vector4 finalDrawingDimensions;
	/// <summary>
	/// Sprite rectangle in texture pixels with y counted up from the texture's bottom: x/y are the
	/// left/bottom edges, z/w the right/top edges.
	/// </summary>
	protected Vector4 uvArea;
	
	/// <summary>
	/// Fraction across and up the widget rectangle where the centre of the sprite's inner region is
	/// placed; (0.5, 0.5) is the middle.
	/// </summary>
	public Vector2 focalPoint = new Vector2(0.5f, 0.5f);
	
	public bool moveIntoFrame = true;
	
	protected Vector2 sourceFocalPoint, targetFocalPoint;
	/// <summary>
	/// Last scale set by CalcPixelPerfect, in drawing units per texture pixel; used to turn padding
	/// and clipped overhang into pixels and back.
	/// </summary>
	protected float finalScale;
	
	//##################################################
	// Override Methods
	//##################################################
	
	override public void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		if (mSprite == null) { mSprite = atlas.GetSprite(spriteName); }
		if (mSprite == null) return;
		Texture tex = mainTexture;
		if (tex == null) return;
		if (width <= 0) return;
		if (height <= 0) return;
		
		// Example: a 100x80 sprite at (10, 20) with no padding in a 256-high texture gives uvArea
		// (10, 156, 110, 236).
		uvArea.x = mSprite.x - mSprite.paddingLeft;
		uvArea.y = tex.height - (mSprite.y + mSprite.paddingBottom + mSprite.height);
		uvArea.z = uvArea.x + mSprite.width + mSprite.paddingLeft + mSprite.paddingRight;
		uvArea.w = uvArea.y + mSprite.height + mSprite.paddingTop + mSprite.paddingBottom;
		if (uvArea.z < uvArea.x) return;
		if (uvArea.w < uvArea.y) return;
		
		Vector2 pv = pivotOffset;
		
		float myLeft = -pv.x * mWidth;
		float myBottom = -pv.y * mHeight;
		float myRight = myLeft + mWidth;
		float myTop = myBottom + mHeight;
		
		// x/z - left/right
		// y/w - bottom/top		
		Vector4 border = this.border * atlas.pixelSize;
		// total (horizontal or vertical) space required for border
		float hb = border.x + border.z;
		float vb = border.y + border.w;
		// x0..y1 interpolate between the border-reserved edges by mDrawRegion; with a draw region
		// of (0, 0, 1, 1) this is just the widget rectangle.
		float x0 = Mathf.Lerp(myLeft, myRight - hb, mDrawRegion.x);
		float y0 = Mathf.Lerp(myBottom, myTop - vb, mDrawRegion.y);
		float x1 = Mathf.Lerp(myLeft + hb, myRight, mDrawRegion.z);
		float y1 = Mathf.Lerp(myBottom + vb, myTop, mDrawRegion.w);

		Vector4 draw = new Vector4 (x0, y0, x1, y1);
		
		orgDrawinDimensions = baseDrawingDimensions = draw;
		
		targetFocalPoint.x = Mathf.Lerp (baseDrawingDimensions.x, baseDrawingDimensions.z, focalPoint.x);
		targetFocalPoint.y = Mathf.Lerp (baseDrawingDimensions.y, baseDrawingDimensions.w, focalPoint.y);
		
		// Midpoint between the sprite's left and right borders and between its top and bottom
		// borders, in texture pixels; with no borders it is the sprite's own centre. The y value
		// is then flipped to match uvArea's bottom-up axis.
		sourceFocalPoint.x = mSprite.x + (mSprite.borderLeft + (mSprite.width - mSprite.borderRight)) / 2f;
		sourceFocalPoint.y = mSprite.y + (mSprite.borderTop + (mSprite.height - mSprite.borderBottom)) / 2f;
		sourceFocalPoint.y = tex.height - sourceFocalPoint.y;
		
		//adjusting base drawing dimensions and uv so that focal point is at center (0,0) 
		baseDrawingDimensions.x -= targetFocalPoint.x;
		baseDrawingDimensions.y -= targetFocalPoint.y;
		baseDrawingDimensions.z -= targetFocalPoint.x;
		baseDrawingDimensions.w -= targetFocalPoint.y;
		
		myDrawingDimensions = baseDrawingDimensions;
		
		// With both rectangles centred on their focal points, CalcPixelPerfect can scale the UV
		// rectangle about the origin and the two focal points stay together.
		uvArea.x -= sourceFocalPoint.x;
		uvArea.y -= sourceFocalPoint.y;
		uvArea.z -= sourceFocalPoint.x;
		uvArea.w -= sourceFocalPoint.y;
		
		//First fill the area as much as we can
		myDrawingDimensions = MoveToFill();
		
		// Undo the shifts, returning the drawing rectangle to widget space and the UV rectangle to
		// texture pixels.
		myDrawingDimensions.x += targetFocalPoint.x;
		myDrawingDimensions.y += targetFocalPoint.y;
		myDrawingDimensions.z += targetFocalPoint.x;
		myDrawingDimensions.w += targetFocalPoint.y;
		
		uvArea.x += sourceFocalPoint.x;
		uvArea.y += sourceFocalPoint.y;
		uvArea.z += sourceFocalPoint.x;
		uvArea.w += sourceFocalPoint.y;
		
		finalDrawingDimensions = myDrawingDimensions;
		
		//Then adjust for any padding
		uvArea.x += mSprite.paddingLeft;
		uvArea.y += mSprite.paddingBottom;
		uvArea.z -= mSprite.paddingRight;
		uvArea.w -= mSprite.paddingTop;
		
		// Padding is empty texture space, so each side of the drawn rectangle is pulled in by its
		// pixel count times finalScale.
		myDrawingDimensions.x += mSprite.paddingLeft * finalScale;
		myDrawingDimensions.z -= mSprite.paddingRight * finalScale;
		myDrawingDimensions.y += mSprite.paddingBottom * finalScale;
		myDrawingDimensions.w -= mSprite.paddingTop * finalScale;
		
		// A negative x or y, or a positive z or w, means the image overhangs the widget on that
		// side. Each such edge is pulled back to the widget edge, and the matching UV edge moves
		// by the overhang divided by finalScale, so the texture is cropped rather than squashed.
		// Example: an x overhang of -20 at finalScale 2 moves uvArea.x right by 10 pixels.
		Vector4 deltaDrawingDims = myDrawingDimensions - orgDrawinDimensions;
		
		if(deltaDrawingDims.x < 0)
		{
			myDrawingDimensions.x -= deltaDrawingDims.x;
			uvArea.x -= deltaDrawingDims.x / finalScale;
		}
		
		if(deltaDrawingDims.z > 0)
		{
			myDrawingDimensions.z -= deltaDrawingDims.z;
			uvArea.z -= deltaDrawingDims.z / finalScale;
		}
		
		if(deltaDrawingDims.y < 0)
		{
			myDrawingDimensions.y -= deltaDrawingDims.y;
			uvArea.y -= deltaDrawingDims.y / finalScale;
		}
		
		if(deltaDrawingDims.w > 0)
		{
			myDrawingDimensions.w -= deltaDrawingDims.w;
			uvArea.w -= deltaDrawingDims.w / finalScale;
		}
		
		// Normalise the pixel rectangle into 0..1 UVs for the texture.
		mOuterUV.xMin = uvArea.x / tex.width;
		mOuterUV.xMax = uvArea.z / tex.width;
		mOuterUV.yMin = uvArea.y / tex.height;
		mOuterUV.yMax = uvArea.w / tex.height;
		
		SimpleFill(verts, uvs, cols);
	}
	
	/// <summary>
	/// Returns the rectangle OnFill last computed instead of the widget's own bounds.
	/// </summary>
	override public Vector4 drawingDimensions
	{
		get { return myDrawingDimensions; }
	}
	
	//##################################################
	// Helper Methods
	//##################################################
	
	Vector4 CalcPixelPerfect(float scale = 1)
	{
		// Records the scale for OnFill's padding and clipping steps, then scales the focal-centred
		// uvArea, giving its drawn extent with the focal point still at the origin.
		finalScale = scale;
		Vector4 ret = Vector4.zero;
		
		ret.x += uvArea.x * scale;
		ret.y += uvArea.y * scale;
		ret.z += uvArea.z * scale;
		ret.w += uvArea.w * scale;
		
		return ret;
	}
	
	Vector4 ScaleToFill()
	{
		float scale = 1;
		// Largest ratio of a base edge to the matching UV edge, and never below 1.
		scale = Mathf.Max(Mathf.Abs(baseDrawingDimensions.x / uvArea.x), scale);
		scale = Mathf.Max(Mathf.Abs(baseDrawingDimensions.y / uvArea.y), scale);
		scale = Mathf.Max(Mathf.Abs(baseDrawingDimensions.z / uvArea.z), scale);
		scale = Mathf.Max(Mathf.Abs(baseDrawingDimensions.w / uvArea.w), scale);
		
		return CalcPixelPerfect(scale);
	}
	
	Vector4 MoveToFill()
	{
		// The scale that covers the frame is the larger of the width ratio and the height ratio.
		// Example: a 200x100 frame over a 100x100 UV rectangle gives max(2, 1) = 2.
		float maxScale = Mathf.Abs((baseDrawingDimensions.x - baseDrawingDimensions.z) / (uvArea.x - uvArea.z));
		maxScale = Mathf.Max (Mathf.Abs((baseDrawingDimensions.y - baseDrawingDimensions.w) / (uvArea.y - uvArea.w)), maxScale);
		
		// float.Epsilon keeps the scale above zero when both ratios are zero.
		float initScale = float.Epsilon;
		
		initScale = Mathf.Max (maxScale, initScale);
		
		// Width and height of the sprite's inner region between its borders.
		float xDistScaleFilledSide = mSprite.width - mSprite.borderRight - mSprite.borderLeft;
		float yDistScaleFilledSide = mSprite.height - mSprite.borderBottom - mSprite.borderTop;
		
		float maxFilledScaleX = Mathf.Abs((baseDrawingDimensions.x - baseDrawingDimensions.z) / xDistScaleFilledSide);
		float maxFilledScaleY = Mathf.Abs((baseDrawingDimensions.y - baseDrawingDimensions.w) / yDistScaleFilledSide);
		
		// Caps the scale so the inner region is never drawn larger than the frame on either axis.
		// Continuing the example, a 50x50 inner region gives caps 200/50 = 4 and 100/50 = 2, so
		// the scale stays 2.
		initScale = Mathf.Min (maxFilledScaleX, initScale);
		initScale = Mathf.Min (maxFilledScaleY, initScale);
		
		Vector4 ret = CalcPixelPerfect(initScale);
		if(moveIntoFrame)
		{
			// On each axis, when the scaled image crosses exactly one frame edge it is slid by
			// that overhang so that edge lines up with the frame. When it crosses both edges it
			// stays where scaling put it, and OnFill clips both sides.
			Vector4 delta = ret - baseDrawingDimensions;
			
			if(delta.x < 0 && delta.z > 0)
			{
				//can't fit
			}
			else
			{
				if(delta.x < 0)
				{
					ret.x -= delta.x;
					ret.z -= delta.x;
				}
				
				if(delta.z > 0)
				{
					ret.x -= delta.z;
					ret.z -= delta.z;
				}
			}
			
			if(!(delta.y < 0 && delta.w > 0))
			{
				if(delta.y < 0)
				{
					ret.y -= delta.y;
					ret.w -= delta.y;
				}
				
				if(delta.w > 0)
				{
					ret.y -= delta.w;
					ret.w -= delta.w;
				}
			}
		}
		
		return ret;
	}
}
