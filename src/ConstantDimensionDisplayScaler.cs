using UnityEngine;

/// <summary>
/// The scaler under the StartupManager whose height every DisplayScaler takes: a constant number of
/// UI units per inch of screen, so widgets keep one physical size on every device. Without a known
/// screen density it falls back to DisplayScaler's height.
/// </summary>
public class ConstantDimensionDisplayScaler : DisplayScaler
{
	public float unitsPerInch = 160f;

	protected override float MakeHeight()
	{
		float dpi = CurDPI();
		if (!considerDPI || dpi <= 0)
		{
			return base.MakeHeight();
		}
		return GetMainGameViewSize().y / dpi * unitsPerInch;
	}
}
