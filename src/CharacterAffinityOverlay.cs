/*
 * Tints every renderer under this object that uses the character shader by switching overlay
 * keywords and setting overlay properties on each renderer's material. Renderers are collected
 * once in Awake and reused by all effects, and the spawn effect collects them again if the list is
 * empty. The spawn effect applies a per-affinity color at full strength, then tweens the public
 * overlayFraction field down to zero over fadeTime, copying it to the materials on each update and
 * turning the overlay off when done. The selection effect shows or hides a fixed red overlay at
 * half strength, and the flash coroutine alternates the two.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using TaltaDor.DataModel;

//provides affinity overlay color effect applied to the character shader for various abilities
public class CharacterAffinityOverlay : MonoBehaviour
{
    /// <summary>
    /// Shared by every effect and by the tween callbacks, which read it when they run rather than
    /// when the tween starts.
    /// </summary>
    private List<Renderer> rendererList;

    /// <summary>
    /// Seconds the spawn overlay takes to fade from full strength to zero.
    /// </summary>
    private float fadeTime = 2f;

    //dictionary to associate affinities with unique overlay colors
    private static readonly Dictionary<DamageAffinity, Color> overlayColorDictionary = new Dictionary<DamageAffinity, Color>
    {
        { DamageAffinity.Physical, new Color(0.74118f, 0.74118f, 0.74118f) },
        { DamageAffinity.Tech, new Color(0f, 0.91765f, 1f) },
        { DamageAffinity.Cosmic, new Color(1f, 0.94118f, 0f) },
        { DamageAffinity.Elemental, new Color(0f, 1f, 0f) },
        { DamageAffinity.Magic, new Color(0.30588f, 0f, 1f) }
    };

    //for showing a red overlay over the selected character when needed
    private static readonly Color selectedOverlayColor = new Color(0.8666667f, 0.13333334f, 0.13333334f);
    private static readonly float selectedOverlayFraction = 0.5f;
    /// <summary>
    /// Seconds for each half of a flash, so one on-off cycle lasts 0.3 seconds.
    /// </summary>
    private static readonly float flashIntervalLength = 0.15f;

    /// <summary>
    /// HOTween finds this field by the string "overlayFraction" in StartSpawnOverlayEffect, so the
    /// field and that string must be renamed together.
    /// </summary>
    [HideInInspector]
    public float overlayFraction = 0f;
    
    private void Awake()
    {
        rendererList = new List<Renderer>();
        EffectUtilities.GetRenderersWithShader(transform, rendererList, "Marvel2/CharacterShaderEasy", false);
    }

    //overlay flash effect
    public void StartSpawnOverlayEffect(DamageAffinity affinity)
    {
        Color overlayColor = Color.white;
        // An affinity with no entry in the dictionary produces no effect at all.
        if (overlayColorDictionary.TryGetValue(affinity, out overlayColor))
        {
            //refresh renderers in case one was destroyed
            if (rendererList == null || rendererList.Count == 0)
            {
                rendererList = new List<Renderer>();
                EffectUtilities.GetRenderersWithShader(transform, rendererList, "Marvel2/CharacterShaderEasy", false);
            }

            // If the search still finds no matching renderers, no tween is started.
            if (rendererList.Count > 0)
            {
                foreach (Renderer r in rendererList)
                {
                    // The keyword pair, the enable float, the color and the fraction are always
                    // set together, and the completion callback and
                    // HideSelectedEntityOverlayEffect reverse all five.
                    r.material.EnableKeyword("_OVERLAYCOLOR_ON");
                    r.material.DisableKeyword("_OVERLAYCOLOR_OFF");
                    r.material.SetFloat("_OverlayColorEnable", 1f);
                    r.material.SetColor("_OverlayColor", overlayColor);
                    r.material.SetFloat("_OverlayFraction", 1f);

                }

                // Starts the tweened value at 1 to match the materials, so the first update does
                // not jump.
                overlayFraction = 1f;

                // Eases from 1 to 0 with a quadratic in-out curve; with the 2 second fadeTime the
                // fraction is 0.5 at the 1 second mark.
                HOTween.To(this, fadeTime, new TweenParms()
                    .Prop("overlayFraction", 0f)
                    .Ease(EaseType.EaseInOutQuad)
                    .OnUpdate(() =>
                    {
                        foreach (Renderer r in rendererList)
                        {
                            r.material.SetFloat("_OverlayFraction", overlayFraction);
                        }
                    })
                    .OnComplete(() =>
                    {
                        // Resets every material to the same off state as
                        // HideSelectedEntityOverlayEffect.
                        foreach (Renderer r in rendererList)
                        {
                            r.material.EnableKeyword("_OVERLAYCOLOR_OFF");
                            r.material.DisableKeyword("_OVERLAYCOLOR_ON");
                            r.material.SetFloat("_OverlayColorEnable", 0f);
                            r.material.SetColor("_OverlayColor", Color.black);
                            r.material.SetFloat("_OverlayFraction", 0f);
                        }
                    }));
            }
        }
    }
    
    //red overlay for the selected entity
    public void ShowSelectedEntityOverlayEffect()
    {
        // Sets a static red overlay with no tween; it stays until HideSelectedEntityOverlayEffect
        // runs.
        if (rendererList.Count > 0)
        {
            foreach (Renderer r in rendererList)
            {
                r.material.EnableKeyword("_OVERLAYCOLOR_ON");
                r.material.DisableKeyword("_OVERLAYCOLOR_OFF");
                r.material.SetFloat("_OverlayColorEnable", 1f);
                r.material.SetColor("_OverlayColor", selectedOverlayColor);
                r.material.SetFloat("_OverlayFraction", selectedOverlayFraction);
            }
        }        
    }

    public void HideSelectedEntityOverlayEffect()
    {
        if (rendererList.Count > 0)
        {
            foreach (Renderer r in rendererList)
            {
                r.material.EnableKeyword("_OVERLAYCOLOR_OFF");
                r.material.DisableKeyword("_OVERLAYCOLOR_ON");
                r.material.SetFloat("_OverlayColorEnable", 0f);
                r.material.SetColor("_OverlayColor", Color.black);
                r.material.SetFloat("_OverlayFraction", 0f);
            }
        }     
    }

    public void FlashOverlayEffect(float time)
    {
        StartCoroutine(FlashOverlayEffectInternal(time));
    }

    private IEnumerator FlashOverlayEffectInternal(float time)
    {
        // Because a float count is compared with an int index, partial flashes round up: time 1
        // gives 3.33, so the loop runs for i = 0 to 3, which is four flashes over 1.2 seconds.
        // Time 0 gives no flashes.
        float numFlashes = time / (flashIntervalLength*2);
        WaitForSeconds flashInterval = new WaitForSeconds(flashIntervalLength);
        for (int i = 0; i < numFlashes; i++)
        {
            ShowSelectedEntityOverlayEffect();
            yield return flashInterval;
            // Each flash ends hidden, so the overlay is off when the coroutine finishes.
            HideSelectedEntityOverlayEffect();
            yield return flashInterval;
        }
    }
}
