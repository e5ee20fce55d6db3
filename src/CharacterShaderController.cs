/*
 * Pushes the scene's planar lightmap settings into the materials of the renderers under this
 * object. GatherRendererList collects the matching renderers. SetEnvironmentLightmap() gathers
 * them on first use and looks up the per-scene CharacterLightmapInfo. If that object exists and
 * reports a defined lightmap, its texture, size, intensity and offset are copied into each
 * material; otherwise fixed defaults are written and the lightmap keyword is switched off.
 */
using UnityEngine;
using System.Collections.Generic;

/**************************************************************************
        CharacterShaderController is a MonoBehavior that can be 
        attached to a Character object to make the Character's shaders
        respond to lightmap changes in real time.
        
        The lightmap information you want to attach is stored in another
        MonoBehavior, CharacterLightmapInfo.
        
        CharacterShaderController works as follows.  The script searches
        for renderers that have the CharacterShader attached.  If someone
        changes the lightmap, they call this behavior to pass the
        changes to the shader.
 **************************************************************************/
public class CharacterShaderController : MonoBehaviour
{
        public Shader normalShader;
        public Shader alphaShader;
        /// <summary>
        /// Null until gathered; EnableEnvironmentLightmap and DisableEnvironmentLightmap iterate it
        /// directly, so callers must gather first or go through SetEnvironmentLightmap().
        /// </summary>
        List<Renderer> rendererList;

        #region Lightmap Functions
        public void GatherRendererList()
        {
                rendererList = new List<Renderer>();
                // Fills a fresh list through EffectUtilities with renderers under this transform,
                // matched against the shader name given.
                EffectUtilities.GetRenderersWithShader(
                        transform, rendererList, "Marvel2/CharacterShaderEasy", false);
        }

        public void SetEnvironmentLightmap(
                Texture lightmapTexture,
                float environmentWidth, float environmentDepth,
                float lightmapIntensity, float lightmapColorOffset)
        {
        }

        public void SetEnvironmentLightmap()
        {
                CharacterLightmapInfo characterLightmapInfo = CharacterLightmapInfo.FindInstance();
                // Renderers are gathered only once here, so renderers added later are not updated
                // unless GatherRendererList is called again.
                if (rendererList == null)
                {
                        GatherRendererList();
                }
                if (characterLightmapInfo == null)
                {
                        DisableEnvironmentLightmap();
                        Log.Warning("Character lightmap information not set up correctly for environment.");
                        return;
                }
                // lightmapDefined is false before that object's Start runs, or when its texture is
                // null or a size is not positive; in each case the defaults are written.
                if (!characterLightmapInfo.lightmapDefined)
                {
                        DisableEnvironmentLightmap();
                        Log.Warning("Lightmap information not defined for the current environment.");
                        return;
                }
                EnableEnvironmentLightmap(characterLightmapInfo);
        }

        public void DisableEnvironmentLightmap()
        {
                foreach (Renderer renderer in rendererList)
                {
                        // Reading renderer.material gives each renderer its own material instance,
                        // so these writes affect only this character.
                        renderer.material.SetTexture("_PlanarLightmap", null);
                        renderer.material.SetFloat("_EnvironmentWidthX", 1.0f);
                        renderer.material.SetFloat("_EnvironmentDepthZ", 1.0f);
                        renderer.material.SetFloat("_LightmapIntensity", 0.25f);
                        renderer.material.SetFloat("_LightmapOffset", 0.5f);
                        // The ON and OFF keywords are swapped as a pair and the enable float
                        // mirrors them, so the shader sees one consistent state.
                        renderer.material.DisableKeyword("_PLANARLIGHTMAP_ON");
                        renderer.material.EnableKeyword("_PLANARLIGHTMAP_OFF");
                        renderer.material.SetFloat("_PlanarLightMapEnable", 0.0f);
                }
        }

        public void EnableEnvironmentLightmap(CharacterLightmapInfo characterLightmapInfo)
        {
                foreach (Renderer renderer in rendererList)
                {
                        renderer.material.SetTexture("_PlanarLightmap", characterLightmapInfo.lightmapTexture);
                        renderer.material.SetFloat("_EnvironmentWidthX", characterLightmapInfo.environmentWidth);
                        renderer.material.SetFloat("_EnvironmentDepthZ", characterLightmapInfo.environmentDepth);
                        renderer.material.SetFloat("_LightmapIntensity", characterLightmapInfo.lightmapIntensity);
                        renderer.material.SetFloat("_LightmapOffset", characterLightmapInfo.lightmapColorOffset);
                        renderer.material.EnableKeyword("_PLANARLIGHTMAP_ON");
                        renderer.material.DisableKeyword("_PLANARLIGHTMAP_OFF");
                        renderer.material.SetFloat("_PlanarLightMapEnable", 1.0f);
                }
        }
        #endregion Lightmap Functions

}
