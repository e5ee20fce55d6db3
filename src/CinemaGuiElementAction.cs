/*
 * Gives UI-widget actions shared fade helpers. FadeIn and FadeOut start the Fade coroutine by name
 * with a target alpha of 1 or 0 and wait for it. Fade tweens the alpha of the first UISprite under
 * widgetInstance with HOTween over fadeDuration seconds.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

/// <summary>
/// Base class for various actions that involve UI Elements (widgets).
/// </summary>
public class CinemaGuiElementAction : CinemaAction
{
    /// <summary>
    /// Fade time in seconds.
    /// </summary>
    [Tooltip("Fade time in seconds.")]
    public
    float fadeDuration = 0.2f;
    
    protected
    FadeStyle fadeStyle;

    protected
    UIWidget widgetInstance;

    protected enum FadeStyle
    {
        None = 0,
        FadeIn = 1,
        FadeOut = 2
    }

    protected
    IEnumerator FadeIn()
    {
        yield return StartCoroutine("Fade", 1f);
    }

    protected
    IEnumerator FadeOut()
    {
        yield return StartCoroutine("Fade", 0f);
    }

    private
    IEnumerator Fade(float toAlpha)
    {
        bool hasFaded = false;

        // widgetInstance must be set before a fade starts. Without a UISprite, the fade still
        // takes fadeDuration seconds.
        var sprite = widgetInstance.GetComponentInChildren<UISprite>();
        
        if (sprite == null)
        {
            Log.Warning("{0} '{1}' can't fade '{2}': requires a UISprite component",
                        GetType().Name, name, widgetInstance.name);

            yield return new WaitForSeconds(fadeDuration);
            yield break;
        }

        HOTween.To(
            sprite, 
            fadeDuration,
            "alpha", 
            toAlpha)
            
            .ApplyCallback(
                CallbackType.OnComplete, 
                () => { hasFaded = true; });

        // The tween's completion callback sets hasFaded, and this loop polls once per frame until
        // it does.
        while (!hasFaded)
        {
            yield return null;
        }
    }
}
