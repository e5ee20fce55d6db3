/*
 * Adds two helpers for sprite subclasses: one fills the outer and inner UV rectangles from the
 * current sprite, and one gives the widget color with its final alpha applied.
 */
using UnityEngine;

public class ExtendedSprite : UISprite {
    protected void PrepareUVForFill() {

        Texture tex = mainTexture;
        
        if (tex != null) {
            if (mSprite == null)
                mSprite = atlas.GetSprite(spriteName);
            if (mSprite == null)
                return;
            
            mOuterUV.Set(mSprite.x, mSprite.y, mSprite.width, mSprite.height);
            // The inner rectangle is the outer one shrunk by the four borders; when the texture is
            // null, neither rectangle is touched.
            mInnerUV.Set(mSprite.x + mSprite.borderLeft, mSprite.y + mSprite.borderTop,
                mSprite.width - mSprite.borderLeft - mSprite.borderRight,
                mSprite.height - mSprite.borderBottom - mSprite.borderTop);
            
            mOuterUV = NGUIMath.ConvertToTexCoords(mOuterUV, tex.width, tex.height);
            mInnerUV = NGUIMath.ConvertToTexCoords(mInnerUV, tex.width, tex.height);
        }
    }
	
	
	protected Color32 simpleBufferColor {
		get {
			Color c = this.color;
			c.a = this.finalAlpha;
			// A premultiplied-alpha atlas gets the color with alpha applied to it.
			return atlas.premultipliedAlpha ? NGUITools.ApplyPMA(c) : c;
		}
	}
}
