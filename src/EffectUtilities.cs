using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lookups in a model's hierarchy for the effect and shader scripts.
/// </summary>
public static class EffectUtilities
{
    /// <summary>The first transform under root (root included) with the name, depth first; null if none.</summary>
    public static Transform FindChildRecursive(Transform root, string name)
    {
        if (root.name == name)
        {
            return root;
        }
        for (int i = 0; i < root.childCount; i++)
        {
            Transform found = FindChildRecursive(root.GetChild(i), name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>Adds to list the renderers under root whose material uses the named shader.</summary>
    public static void GetRenderersWithShader(Transform root, List<Renderer> list, string shaderName, bool includeInactive)
    {
        foreach (Renderer renderer in root.GetComponentsInChildren<Renderer>(includeInactive))
        {
            Material material = renderer.sharedMaterial;
            if (material != null && material.shader != null && material.shader.name == shaderName)
            {
                list.Add(renderer);
            }
        }
    }
}
