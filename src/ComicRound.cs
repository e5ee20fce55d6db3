using UnityEngine;

/// <summary>
/// ExecuteInEditMode lets the mesh be rebuilt in the editor as well as at play time.
/// </summary>
[ExecuteInEditMode()]
public class ComicRound : ExtendedSprite {
	[SerializeField]
	protected float mArcStart;
	/// <summary>
	/// Target edge length in UI units; values of 1 or less stop fill subdivision, and the outline
	/// methods treat anything below 0.5 as 0.5.
	/// </summary>
	public float segmentLength = 25.0f;
	
	[SerializeField]
	protected float mArcEnd = 360f;
	
	/// <summary>
	/// Taken from UIRoot.pixelSizeAdjustment on each fill so segment counts follow on-screen size;
	/// it stays 1 when there is no root.
	/// </summary>
	private float pixelDensity = 1.0f;
	
	/// <summary>
	/// The start angle for the arc, in degrees. Can be out of phase with arcEnd.
	/// </summary>
	public float arcStart {
		get {
			return mArcStart;
		}
		set {
			// Exact comparison skips rebuilding the mesh when the same value is set again.
			if (mArcStart == value) {
				return;
			}
			
			mArcStart = value;
			mChanged = true;
		}
	}
	
	/// <summary>
	/// The end angle for the arc, in degrees. Can be out of phase with arcStart.
	/// </summary>
	public float arcEnd {
		get {
			return mArcEnd;
		}
		set {
			if (mArcEnd == value) {
				return;
			}
			
			mArcEnd = value;
			mChanged = true;
		}
	}
	
	/// <summary>
	/// Sliced draws a ring; every other sprite type draws a filled ellipse.
	/// </summary>
	public override void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) {
		PrepareUVForFill();
		if (mSprite == null) {
			return;
		}
		
		UIRoot r = this.root;
		if (r != null) {
			pixelDensity = r.pixelSizeAdjustment;
		}
		
		switch(type) {
		case Type.Simple:
		case Type.Filled:
		default:
			SimpleCircleFill(verts, uvs, cols);
			break;
		case Type.Sliced:
			OutlineCircle_lerpLast(verts, uvs, cols);
			break;;
		}
	}
	
	/// <summary>
	/// Simple circle fill - This is the most basic circle fill method.
	/// </summary>
	public void SimpleCircleFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) {
		// Readying data and preventing redundant calculations.
		var drawingDims = drawingDimensions;
		Spec spec;
		// Angles are measured from +y toward +x, because CalcEllipseEdgeAt uses sin for x and cos
		// for y.
		spec.center = new Vector3((drawingDims.x + drawingDims.z) * 0.5f, (drawingDims.y + drawingDims.w) * 0.5f);
		spec.uvCenter = mOuterUV.center;
		spec.uvSize = new Vector2(mOuterUV.width* 0.5f, mOuterUV.height * 0.5f);
		spec.theColor = simpleBufferColor;
		
		// size holds half-extents, so a 100 by 60 widget gives radii 50 and 30.
		spec.size = new Vector3(drawingDims.z - spec.center.x, drawingDims.w - spec.center.y);
		
		// Now that we have the first point in, we can start writing out points for the actual circle mesh.
		AddPointFromSpec(-45f, spec, verts, uvs, cols);
		AddPointFromSpec(45f, spec, verts, uvs, cols);
		
		AddPointFromSpec(135f, spec, verts, uvs, cols);
		AddPointFromSpec(225f, spec, verts, uvs, cols);
		
		// 315 degrees is the same point as -45, so the four spans together close the ellipse.
		SubdivideFill(-45f, 45f, spec, verts, uvs, cols);
		SubdivideFill(45f, 135f, spec, verts, uvs, cols);
		SubdivideFill(135f, 225f, spec, verts, uvs, cols);
		SubdivideFill(225f, 315f, spec, verts, uvs, cols);
	}
	
	private void SubdivideFill (float startAngle, float endAngle, Spec spec, BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) {
		// Chord length between the span's end points, in screen terms after dividing by
		// pixelDensity.
		float uiSpaceDistance = (CalcEllipseEdgeAt(spec.size, startAngle, spec.center) - CalcEllipseEdgeAt(spec.size, endAngle, spec.center)).magnitude;
		uiSpaceDistance /= pixelDensity;
		// Stops when the chord is already short enough; a segmentLength of 1 or less would
		// otherwise never stop recursing.
		if (uiSpaceDistance <= segmentLength || segmentLength <= 1f) {
			return;
		}
		
		// Each span is cut into three equal parts, so its four points (start, two inner, end) make
		// one quad.
		float sectorAngle = (endAngle - startAngle) / 3f;
		float stepAngle = startAngle;
		
		AddPointFromSpec(stepAngle, spec, verts, uvs, cols);
		stepAngle += sectorAngle;
		AddPointFromSpec(stepAngle, spec, verts, uvs, cols);
		stepAngle += sectorAngle;
		AddPointFromSpec(stepAngle, spec, verts, uvs, cols);
		stepAngle += sectorAngle;
		AddPointFromSpec(stepAngle, spec, verts, uvs, cols);
		stepAngle += sectorAngle;
		
		// Recurses into all three thirds, so each level adds at most three more quads per span.
		float drawStart = startAngle;
		stepAngle = startAngle + sectorAngle;
		SubdivideFill(drawStart, stepAngle, spec, verts, uvs, cols);
		drawStart = stepAngle;
		stepAngle += sectorAngle;
		SubdivideFill(drawStart, stepAngle, spec, verts, uvs, cols);
		drawStart = stepAngle;
		stepAngle += sectorAngle;
		SubdivideFill(drawStart, stepAngle, spec, verts, uvs, cols);
		
	}
	
	
	/// <summary>
	/// Outlines the circle using dynamically-computed segment counts by scaling the computed count to fit the angle.
	/// Due to this method, we cannot do much more with the vertex calculation, as the target segment size is
	/// ignored due to us trying to maintain the sense of uniformity in elements.
	/// </summary>
	public void OutlineCircle_scale (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) {
		// An empty or reversed arc draws nothing, and arcs longer than a full turn are capped at
		// 360 degrees.
		var arcAngle = mArcEnd - mArcStart;
		if (arcAngle <= 0) {
			return;
		}
		
		float clampedEnd = mArcEnd;
		if (arcAngle > 360f) {
			clampedEnd = mArcStart + 360f;
			arcAngle = clampedEnd - mArcStart;
		}
		
		// The ring's thickness comes from the sprite's top border; a sprite with no border draws
		// nothing.
		float thickness = mSprite.borderTop;
		if (thickness <= 0) {
			return;
		}
		
		var drawDim = drawingDimensions;
		
		Spec outer, inner;
		outer.center = new Vector3((drawDim.x + drawDim.z) * 0.5f, (drawDim.y + drawDim.w) * 0.5f);
		outer.uvCenter = mOuterUV.center;
		outer.uvSize = new Vector2(mOuterUV.width * 0.5f, mOuterUV.height * 0.5f);
		outer.theColor = simpleBufferColor;
		
		outer.size = new Vector3(drawDim.z - outer.center.x, drawDim.w - outer.center.y);
		
		Texture t = mainTexture;
		
		inner.center = outer.center;
		inner.uvCenter = (Vector2)outer.center;
		inner.theColor = outer.theColor;
		
		inner.size = new Vector3(outer.size.x - thickness, outer.size.y - thickness);
		// Thickness is turned into UV units by dividing by the texture size, so mainTexture has to
		// be set here.
		inner.uvSize = new Vector2(outer.uvSize.x - thickness / t.width, outer.uvSize.y - thickness / t.height);
		
		Vector2 dim = outer.size;
		// Ramanujan's perimeter approximation for an ellipse; radii 50 and 50 give about 314.
		var bigCircumference = Mathf.PI * (3.0f * (dim.x + dim.y) - Mathf.Sqrt((3.0f * dim.x + dim.y) * (dim.x + 3.0f * dim.y)));
		bigCircumference = bigCircumference * arcAngle / 360.0f;
		// Always at least one sector; for example a 314-unit full ring with segmentLength 25 gives
		// 12 sectors of 30 degrees.
		var sectors = Mathf.Max(1.0f, Mathf.Floor(bigCircumference / Mathf.Max(segmentLength, 0.5f)));
		var sectorAngle = arcAngle / sectors;
		
		// Every sector maps the full middle band of the sprite, so the texture repeats once per
		// sector.
		mTempUVs[0] = new Vector2(mInnerUV.xMin, mOuterUV.yMax); // top left
		mTempUVs[1] = new Vector2(mInnerUV.xMax, mOuterUV.yMax); // top right
		mTempUVs[2] = new Vector2(mInnerUV.xMax, mInnerUV.yMin); // bottom right
		mTempUVs[3] = new Vector2(mInnerUV.xMin, mInnerUV.yMin); // bottom left
		
		float start = mArcStart;
		float end = mArcStart + sectorAngle;
		for (int i = 0; i < sectors; i++) {
			// Add the four needed vertices. In clockwise order based on testing... 
			verts.Add(CalcEllipseEdgeAt(outer.size, start, outer.center));
			verts.Add(CalcEllipseEdgeAt(outer.size, end, outer.center));
			verts.Add(CalcEllipseEdgeAt(inner.size, end, inner.center));
			verts.Add(CalcEllipseEdgeAt(inner.size, start, inner.center));
			
			uvs.Add(mTempUVs[0]);
			uvs.Add(mTempUVs[1]);
			uvs.Add(mTempUVs[2]);
			uvs.Add(mTempUVs[3]);
			
			// All four vertices of a segment should have the same color... still based on the per-vertex coloring that NGUI can supposedly do...
			cols.Add(outer.theColor); // outer.start
			cols.Add(outer.theColor); // outer.end
			cols.Add(inner.theColor); // inner.end
			cols.Add(inner.theColor); // inner.start
			
			start = end;
			end += sectorAngle;
		}
		
	}
	
	/// <summary>
	/// Fixed-angle segments are drawn up to the arc end, and a shorter last segment fills the
	/// remainder.
	/// </summary>
	public void OutlineCircle_lerpLast (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) {
		var arcAngle = mArcEnd - mArcStart;
		if (arcAngle <= 0) {
			return;
		}
		
		float clampedEnd = mArcEnd;
		// Only the loop limit is capped at a full turn; the last segment below still uses arcEnd
		// unchanged.
		if (arcAngle > 360f) {
			clampedEnd = mArcStart + 360f;
		}
		
		float thickness = mSprite.borderTop;
		if (thickness <= 0) {
			return;
		}
		
		var drawDim = drawingDimensions;
		
		Spec outer, inner;
		outer.center = new Vector3((drawDim.x + drawDim.z) * 0.5f, (drawDim.y + drawDim.w) * 0.5f);
		outer.uvCenter = mOuterUV.center;
		outer.uvSize = new Vector2(mOuterUV.width * 0.5f, mOuterUV.height * 0.5f);
		outer.theColor = simpleBufferColor;
		
		outer.size = new Vector3(drawDim.z - outer.center.x, drawDim.w - outer.center.y);
		
		Texture t = mainTexture;
		
		inner.center = outer.center;
		inner.uvCenter = (Vector2)outer.center;
		inner.theColor = outer.theColor;
		
		inner.size = new Vector3(outer.size.x - thickness, outer.size.y - thickness);
		inner.uvSize = new Vector2(outer.uvSize.x - thickness / t.width, outer.uvSize.y - thickness / t.height);
		
		Vector2 dim = outer.size;
		var bigCircumference = Mathf.PI * (3.0f * (dim.x + dim.y) - Mathf.Sqrt((3.0f * dim.x + dim.y) * (dim.x + 3.0f * dim.y)));
		// Unlike OutlineCircle_scale, segment size here scales with pixel density, and the angle
		// is a fraction of a full turn rather than of the arc.
		bigCircumference /= pixelDensity;
		var segments = Mathf.Floor(bigCircumference / Mathf.Max(segmentLength, 0.5f));
		// If the circumference is shorter than one segment, segments becomes 0 and segmentAngle
		// becomes infinite, so the loop does not run.
		var segmentAngle = 360f / segments;
		
		mTempUVs[0] = new Vector2(mInnerUV.xMin, mOuterUV.yMax); // top left
		mTempUVs[1] = new Vector2(mInnerUV.xMax, mOuterUV.yMax); // top right
		mTempUVs[2] = new Vector2(mInnerUV.xMax, mInnerUV.yMin); // bottom right
		mTempUVs[3] = new Vector2(mInnerUV.xMin, mInnerUV.yMin); // bottom left
		
		float start = mArcStart;
		float end = mArcStart + segmentAngle;
		// Only whole segments that end before the capped end are drawn inside the loop.
		while (end < clampedEnd) {
			// Add the four needed vertices. In clockwise order based on testing... 
			verts.Add(CalcEllipseEdgeAt(outer.size, start, outer.center));
			verts.Add(CalcEllipseEdgeAt(outer.size, end, outer.center));
			verts.Add(CalcEllipseEdgeAt(inner.size, end, inner.center));
			verts.Add(CalcEllipseEdgeAt(inner.size, start, inner.center));
			
			uvs.Add(mTempUVs[0]);
			uvs.Add(mTempUVs[1]);
			uvs.Add(mTempUVs[2]);
			uvs.Add(mTempUVs[3]);
			
			// All four vertices of a segment should have the same color... still based on the per-vertex coloring that NGUI can supposedly do...
			cols.Add(outer.theColor); // outer.start
			cols.Add(outer.theColor); // outer.end
			cols.Add(inner.theColor); // inner.end
			cols.Add(inner.theColor); // inner.start
			
			start = end;
			end += segmentAngle;
		}
		
		
		
		if (start < arcEnd) {
			verts.Add(CalcEllipseEdgeAt(outer.size, start, outer.center));
			verts.Add(CalcEllipseEdgeAt(outer.size, arcEnd, outer.center));
			verts.Add(CalcEllipseEdgeAt(inner.size, arcEnd, inner.center));
			verts.Add(CalcEllipseEdgeAt(inner.size, start, inner.center));
			
			// t2 is the part of the last segment left undrawn; for example with 30-degree segments
			// and 10 degrees remaining, t2 is two thirds, so the UVs are pulled in to match.
			var t2 = (end - arcEnd) / segmentAngle;
			uvs.Add(mTempUVs[0]);
			uvs.Add((Vector2)Vector3.Lerp((Vector3)mTempUVs[1], (Vector3)mTempUVs[0], t2));
			uvs.Add((Vector2)Vector3.Lerp((Vector3)mTempUVs[2], (Vector3)mTempUVs[3], t2));
			uvs.Add(mTempUVs[3]);
			
			// All four vertices of a segment should have the same color... still based on the per-vertex coloring that NGUI can supposedly do...
			cols.Add(outer.theColor); // outer.start
			cols.Add(outer.theColor); // outer.end
			cols.Add(inner.theColor); // inner.end
			cols.Add(inner.theColor); // inner.start
		}
	}
	
	private struct Spec {
		public Vector3 center, size;
		public Vector2 uvCenter, uvSize;
		public Color32 theColor;
	}
	private void AddPointFromSpec (float angle, Spec spec, BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) {
		verts.Add(CalcEllipseEdgeAt(spec.size, angle, spec.center));
		uvs.Add(CalcEllipseEdgeAt(spec.uvSize, angle, spec.uvCenter));
		cols.Add(spec.theColor);
	}
	
	/// <summary>
	/// x uses sin and y uses cos, so 0 degrees is at the top and angles grow clockwise.
	/// </summary>
	private Vector2 CalcEllipseEdgeAt (Vector2 size, float angle, Vector2 offset) {
		angle *= Mathf.Deg2Rad;
		return new Vector2(offset.x + size.x * Mathf.Sin(angle), offset.y + size.y * Mathf.Cos(angle));
	}
	
	private Vector3 CalcEllipseEdgeAt (Vector3 size, float angle, Vector3 offset) {
		angle *= Mathf.Deg2Rad;
		return new Vector3(offset.x + size.x * Mathf.Sin(angle), offset.y + size.y * Mathf.Cos(angle));
	}
}
