using UnityEngine;
/// <summary>
/// Extended version of UIWidget that takes a max aspect ratio... Needed for tutorial hints that have a certain aspect ratio.
/// </summary>
public class BoundedWidget : UIWidget
{
    /// <summary>
    /// Upper bound on width divided by height; the anchored rectangle is shrunk along one axis to
    /// stay within it.
    /// </summary>
    public float maxAspect = 1.0f;

    /// <summary>
    /// Free is forced so the base widget's own aspect handling does not fight the clamp applied in
    /// OnAnchor.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        // free is required for this script to work correctly
        keepAspectRatio = AspectRatioSource.Free;
    }

    /// <summary>
    /// Mirrors the base anchor pass, but clamps the size to maxAspect before applying it.
    /// </summary>
    protected override void OnAnchor()
    {
        float	left, bottom, right, top;
        Transform	trans		= cachedTransform;
        Transform	parent		= trans.parent;
        Vector3		localPos	= trans.localPosition;
        Vector2		po			= pivotOffset;
        bool		anchoringComplete = false;

        // Attempt to fast-path if all anchors match
        if (leftAnchor.target == bottomAnchor.target &&
            leftAnchor.target == rightAnchor.target &&
            leftAnchor.target == topAnchor.target)
        {
            Vector3[] sides = leftAnchor.GetSides(parent);

            if (sides != null)
            {
                left	= NGUIMath.Lerp(sides[0].x, sides[2].x, leftAnchor.relative)	+ leftAnchor.absolute;
                right	= NGUIMath.Lerp(sides[0].x, sides[2].x, rightAnchor.relative)	+ rightAnchor.absolute;
                bottom	= NGUIMath.Lerp(sides[3].y, sides[1].y, bottomAnchor.relative)	+ bottomAnchor.absolute;
                top		= NGUIMath.Lerp(sides[3].y, sides[1].y, topAnchor.relative)		+ topAnchor.absolute;

                anchoringComplete = true;
            }
            else
            {
                Vector3 lp	= GetLocalPos(leftAnchor, parent);
                left	= lp.x + leftAnchor.absolute;
                bottom	= lp.y + bottomAnchor.absolute;
                right	= lp.x + rightAnchor.absolute;
                top		= lp.y + topAnchor.absolute;

                // With hideIfOffScreen set, a target behind the camera (negative z) leaves
                // anchoring incomplete, so the widget is not marked changed.
                anchoringComplete = !hideIfOffScreen || (lp.z >= 0f);
            }
        }
        else
        {
            anchoringComplete = true;

            // Get the world space coordinates of the anchors
            if (leftAnchor.target)
            {
                Vector3[] sides = leftAnchor.GetSides(parent);

                if (sides != null)
                    left = NGUIMath.Lerp(sides[0].x, sides[2].x, leftAnchor.relative) + leftAnchor.absolute;
                else
                    left = GetLocalPos(leftAnchor, parent).x + leftAnchor.absolute;
            }
            else left = localPos.x - po.x * mWidth;

            if (rightAnchor.target)
            {
                Vector3[] sides = rightAnchor.GetSides(parent);

                if (sides != null)
                    right = NGUIMath.Lerp(sides[0].x, sides[2].x, rightAnchor.relative) + rightAnchor.absolute;
                else
                    right = GetLocalPos(rightAnchor, parent).x + rightAnchor.absolute;
            }
            else right = localPos.x - po.x * mWidth + mWidth;

            if (bottomAnchor.target)
            {
                Vector3[] sides = bottomAnchor.GetSides(parent);

                if (sides != null)
                    bottom = NGUIMath.Lerp(sides[3].y, sides[1].y, bottomAnchor.relative) + bottomAnchor.absolute;
                else
                    bottom = GetLocalPos(bottomAnchor, parent).y + bottomAnchor.absolute;
            }
            else bottom = localPos.y - po.y * mHeight;

            if (topAnchor.target)
            {
                Vector3[] sides = topAnchor.GetSides(parent);

                if (sides != null)
                    top = NGUIMath.Lerp(sides[3].y, sides[1].y, topAnchor.relative) + topAnchor.absolute;
                else
                    top = GetLocalPos(topAnchor, parent).y + topAnchor.absolute;
            }
            else top = localPos.y - po.y * mHeight + mHeight;
        }

        // Adjust the position
        Vector3		newPos = new Vector3(Mathf.Lerp(left, right, po.x), Mathf.Lerp(bottom, top, po.y), localPos.z);

        // Adding 0.5 before flooring rounds the span to the nearest whole pixel.
        int		w = Mathf.FloorToInt(right - left + 0.5f);
        int		h = Mathf.FloorToInt(top - bottom + 0.5f);

        // Shrinks whichever axis exceeds the ratio. With maxAspect 1, a 300x200 span becomes
        // 200x200 and a 200x300 span stays 200x200.
        if (w / (float)h > maxAspect)
            w = Mathf.RoundToInt(h * maxAspect);
        else
            h = Mathf.RoundToInt(w / maxAspect);

        // Minimum sizes are applied after the clamp, so they can push the result past maxAspect.
        if (w < minWidth) w = minWidth;
        if (h < minHeight) h = minHeight;

        // If the position doesn't match, move the widget
        if (Vector3.SqrMagnitude(localPos - newPos) > 0.001f)
        {
            cachedTransform.localPosition = newPos;

            // If anchoring is complete, mark the widget as having changed
            if (anchoringComplete)
                mChanged = true;
        }

        // If the dimensions don't match, resize the widget
        if (mWidth != w || mHeight != h)
        {
            mWidth  = w;
            mHeight = h;

            // If anchoring is complete, mark the widget as having changed
            if (anchoringComplete)
                mChanged = true;

            // Automatically update the BoxCollider to match the widget
            if (autoResizeBoxCollider)
                ResizeCollider();
        }
    }
}
