/*
 * Fades a model's materials from their alpha down to zero over a fixed time, then hands its
 * GameObject to a callback. FadeOut records each material's first-seen alpha in originalAlpha,
 * which ResetShaderProperties writes back; the records are kept across fades. Both public methods
 * stop a running fade first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fades a defeated entity's model out, then reports back so the entity can be removed.
/// ResetShaderProperties makes the model opaque again for reuse.
/// </summary>
public class EntityDespawnController : MonoBehaviour
{
    public enum DespawnStyle
    {
        FadeOutAlly,
        FadeOutEnemy,
    }

    // Allies linger a little longer than enemies.
    private const float allyFadeSeconds = 1.5f;
    private const float enemyFadeSeconds = 1.0f;

    /// <summary>
    /// Only the alpha seen the first time a material fades is stored, so a fade restarted halfway
    /// still restores the full value.
    /// </summary>
    private readonly Dictionary<Material, float> originalAlpha = new Dictionary<Material, float>();

    public void Despawn(DespawnStyle style, Action<GameObject> onComplete)
    {
        // Restarting cancels the earlier fade and its pending onComplete, so two fades never write
        // the same materials.
        StopAllCoroutines();
        StartCoroutine(FadeOut(style == DespawnStyle.FadeOutAlly ? allyFadeSeconds : enemyFadeSeconds, onComplete));
    }

    public void ResetShaderProperties()
    {
        // Without this a running fade would overwrite the restored alpha next frame.
        StopAllCoroutines();
        foreach (KeyValuePair<Material, float> entry in originalAlpha)
        {
            SetAlpha(entry.Key, entry.Value);
        }
    }

    private IEnumerator FadeOut(float seconds, Action<GameObject> onComplete)
    {
        List<Material> materials = new List<Material>();
        foreach (Renderer renderer in GetComponentsInChildren<Renderer>())
        {
            foreach (Material material in renderer.materials)
            {
                if (material != null)
                {
                    materials.Add(material);
                    if (!originalAlpha.ContainsKey(material))
                    {
                        originalAlpha[material] = material.color.a;
                    }
                }
            }
        }

        // Example: with seconds 1.0, elapsed 0.25 and an original alpha of 0.8, the alpha is 0.8 ×
        // 0.75 = 0.6.
        for (float elapsed = 0f; elapsed < seconds; elapsed += Time.deltaTime)
        {
            foreach (Material material in materials)
            {
                SetAlpha(material, originalAlpha[material] * (1f - elapsed / seconds));
            }
            yield return null;
        }
        // The loop ends before elapsed reaches seconds, so the last frame is still above zero.
        foreach (Material material in materials)
        {
            SetAlpha(material, 0f);
        }

        if (onComplete != null)
        {
            onComplete(gameObject);
        }
    }

    private static void SetAlpha(Material material, float alpha)
    {
        Color color = material.color;
        color.a = alpha;
        material.color = color;
    }
}
