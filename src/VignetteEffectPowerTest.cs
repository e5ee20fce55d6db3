/*
 * The same vignette pass as the lookup variant, but it has no texture input. Strength, hardness
 * and the two colours are the only inputs to the shader.
 */
using UnityEngine;


[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Marvel 2/Vignette Effect Power Test")]
public class VignetteEffectPowerTest : ImageEffectBase {
    public float vignetteStrength;
    public float vignetteHardness = 2.0f;
    public Color vignetteTintColor = new Color(0, 0, 0, 1.0f);
    public Color vignetteMoodColor = new Color(0, 0, 0, 1.0f);

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // Set every frame before the blit, so edits made in the editor show immediately.
        material.SetFloat("_Strength", vignetteStrength);
        material.SetFloat("_Hardness", vignetteHardness);
        material.SetColor("_TintColor", vignetteTintColor);
        material.SetColor("_MoodColor", vignetteMoodColor);

        Graphics.Blit(source, destination, material);
    }
}
