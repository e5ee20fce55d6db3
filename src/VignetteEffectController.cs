using System.Collections;
using UnityEngine;

/// <summary>
/// The vignette image effect on the main camera: it flashes red when the local player's character
/// is hit, closes in when it is defeated, and takes a special effect's mood colour for a while.
/// The scene turns it on once the frame rate allows.
/// </summary>
public class VignetteEffectController : ImageEffectBase
{
    public enum VignetteEffectStyle
    {
        HighlightDamage,
        HighlightDefeat,
    }

    private const float damageSeconds = 0.4f;
    private const float defeatSeconds = 1f;
    private const float defeatStrength = 1.5f;

    public float vignetteStrength;
    public float vignetteHardness = 2.0f;
    public Color vignetteTintColor = new Color(0, 0, 0, 1.0f);
    public Color vignetteMoodColor = new Color(0, 0, 0, 0);

    private float restingStrength;
    private Color restingTint;
    private Coroutine highlight;

    public static VignetteEffectController Instance
    {
        get { return PerSceneSingleton<VignetteEffectController>.Instance; }
    }

    void Awake()
    {
        restingStrength = vignetteStrength;
        restingTint = vignetteTintColor;
    }

    public void ExecuteEffect(VignetteEffectStyle style)
    {
        if (highlight != null)
        {
            StopCoroutine(highlight);
        }
        if (style == VignetteEffectStyle.HighlightDamage)
        {
            // A red flash that fades back to the resting vignette.
            vignetteTintColor = new Color(1f, 0f, 0f, 1f);
            highlight = StartCoroutine(FadeStrength(restingStrength + 1f, restingStrength, damageSeconds, restingTint));
        }
        else
        {
            // Closes in and stays closed.
            vignetteTintColor = Color.black;
            highlight = StartCoroutine(FadeStrength(vignetteStrength, defeatStrength, defeatSeconds, Color.black));
        }
    }

    /// <summary>The mood colour fades in, holds, and fades out again.</summary>
    public void ExecuteMoodColorEffect(Color moodColor, float fadeInTime, float holdTime, float fadeOutTime)
    {
        StartCoroutine(Mood(moodColor, fadeInTime, holdTime, fadeOutTime));
    }

    private IEnumerator FadeStrength(float from, float to, float seconds, Color endTint)
    {
        for (float t = 0f; t < seconds; t += Time.deltaTime)
        {
            vignetteStrength = Mathf.Lerp(from, to, t / seconds);
            yield return null;
        }
        vignetteStrength = to;
        vignetteTintColor = endTint;
    }

    private IEnumerator Mood(Color moodColor, float fadeInTime, float holdTime, float fadeOutTime)
    {
        for (float t = 0f; t < fadeInTime; t += Time.deltaTime)
        {
            SetMood(moodColor, t / fadeInTime);
            yield return null;
        }
        SetMood(moodColor, 1f);
        yield return new WaitForSeconds(holdTime);
        for (float t = 0f; t < fadeOutTime; t += Time.deltaTime)
        {
            SetMood(moodColor, 1f - t / fadeOutTime);
            yield return null;
        }
        SetMood(moodColor, 0f);
    }

    private void SetMood(Color moodColor, float amount)
    {
        vignetteMoodColor = new Color(moodColor.r, moodColor.g, moodColor.b, moodColor.a * amount);
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        material.SetFloat("_Strength", vignetteStrength);
        material.SetFloat("_Hardness", vignetteHardness);
        material.SetColor("_TintColor", vignetteTintColor);
        material.SetColor("_MoodColor", vignetteMoodColor);

        Graphics.Blit(source, destination, material);
    }
}
