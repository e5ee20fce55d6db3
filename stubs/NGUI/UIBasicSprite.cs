// Stands in for NGUI's UIBasicSprite: the shared part of sprites and textures (type, fill amount, the
// UV rectangles) and the plain quad fill that the game's own sprite shapes build on.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	public enum Type
	{
		Simple,
		Sliced,
		Filled,
	}

	public enum AdvancedType
	{
		Invisible,
		Sliced,
	}

	/// <summary>
	/// How the centre of a sliced sprite is drawn.
	/// </summary>
	public AdvancedType centerType = AdvancedType.Sliced;

	[SerializeField] protected Type mType = Type.Simple;
	[SerializeField] protected float mFillAmount = 1f;

	protected Rect mInnerUV = new Rect();
	protected Rect mOuterUV = new Rect();

	static protected Vector2[] mTempUVs = new Vector2[4];

	public virtual Type type
	{
		get { return mType; }
		set
		{
			if (mType != value)
			{
				mType = value;
				MarkAsChanged();
			}
		}
	}

	/// <summary>
	/// The shown part of a filled sprite, 0..1.
	/// </summary>
	public float fillAmount
	{
		get { return mFillAmount; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mFillAmount != val)
			{
				mFillAmount = val;
				MarkAsChanged();
			}
		}
	}

	/// <summary>
	/// One quad over drawingDimensions with the UVs of mOuterUV, in the widget's colour and final
	/// alpha; the vertices run bottom-left, top-left, top-right, bottom-right.
	/// </summary>
	protected void SimpleFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		Vector4 v = drawingDimensions;
		verts.Add(new Vector3(v.x, v.y));
		verts.Add(new Vector3(v.x, v.w));
		verts.Add(new Vector3(v.z, v.w));
		verts.Add(new Vector3(v.z, v.y));

		uvs.Add(new Vector2(mOuterUV.xMin, mOuterUV.yMin));
		uvs.Add(new Vector2(mOuterUV.xMin, mOuterUV.yMax));
		uvs.Add(new Vector2(mOuterUV.xMax, mOuterUV.yMax));
		uvs.Add(new Vector2(mOuterUV.xMax, mOuterUV.yMin));

		Color c = color;
		c.a = finalAlpha;
		Color32 c32 = c;
		for (int i = 0; i < 4; ++i) cols.Add(c32);
	}
}
