/*
 * A full-screen vignette effect. Each frame it copies the inspector settings, including a lookup
 * texture, into the effect material and blits the source image through that material to the
 * destination.
 */
using UnityEngine;


/// <summary>
/// Also runs outside play mode, so the effect shows in the editor.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Marvel 2/Vignette Effect Lookup Test")]
public class VignetteEffectLookupTest : ImageEffectBase
{
    public float vignetteStrength;
    public Texture vignetteLookupTexture;
    public float vignetteHardness = 2.0f;
    public Color vignetteTintColor = new Color(0, 0, 0, 1.0f);
    public Color vignetteMoodColor = new Color(0, 0, 0, 1.0f);

	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
        // Values are pushed every frame before the blit, so inspector edits take effect at once.
        // The names must match the shader's properties, and the lookup texture is bound as
        // _PowerTex.
        material.SetFloat("_Strength", vignetteStrength);
        material.SetFloat("_Hardness", vignetteHardness);
        material.SetColor("_TintColor", vignetteTintColor);
        material.SetColor("_MoodColor", vignetteMoodColor);
        material.SetTexture("_PowerTex", vignetteLookupTexture);

        Graphics.Blit(source, destination, material);
	}
}
