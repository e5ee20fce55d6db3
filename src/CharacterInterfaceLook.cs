/*
 * Once a character prefab proxy has loaded, swaps the shader on its character-shader renderers for
 * the interface-look shader held by the scene's CharacterInterfaceLookUtility. It then copies a
 * fixed set of float and color properties from that utility's material onto those renderers. The
 * static entry point adds or reuses the component and starts a coroutine. The coroutine waits for
 * the proxy, moves all child objects onto the proxy's layer, and tries the switch, retrying once a
 * frame later with no early exit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//component to add to a character object that sets its shader properties to match the internal character interface look
public class CharacterInterfaceLook : MonoBehaviour
{
    //the properties we want to keep in sync
    private static List<string> floatPropertyNames = new List<string>
    {
        "_DiffuseBoost",
        "_BrightnessGamma",
        "_KickerHardness",
        "_KickerBoost",
        "_KickerIntensity",
        "_KickerFadePower"
    };

    /// <summary>
    /// SetMaterialValues copies each color named here from the utility material onto every
    /// collected renderer.
    /// </summary>
    private static List<string> colorPropertyNames = new List<string>
    {
        "_KickerColor"
    };

    private CharacterInterfaceLookUtility characterInterfaceLookUtility;
    private Material characterInterfaceLookUtilityMaterial;
    private List<Renderer> rendererList = new List<Renderer>();
    private PrefabProxy proxy;
    private TaltaDor.DataModel.CharacterSkin skin;

    public static void SwitchCharacterShaderToInterfaceLook(GameObject go, TaltaDor.DataModel.CharacterSkin skin)
    {
        // Reuses an existing component so repeated calls do not add duplicates.
        var component = go.GetComponent<CharacterInterfaceLook>() == null ? go.AddComponent<CharacterInterfaceLook>() : go.GetComponent<CharacterInterfaceLook>();
        component.ProcessShaderSwitch(go.GetComponent<PrefabProxy>(), skin);
    }

    public void ProcessShaderSwitch(PrefabProxy newProxy, TaltaDor.DataModel.CharacterSkin newSkin)
    {
        proxy = newProxy;
        skin = newSkin;

        StartCoroutine(WaitForLoad());
    }

    private IEnumerator WaitForLoad()
    {
        yield return StartCoroutine(proxy.WaitForLoad());

        // The true argument includes inactive children, so hidden parts also get the proxy's
        // layer.
        Transform[] transforms = proxy.gameObject.GetComponentsInChildren<Transform>(true);
        for( int i = 0; i < transforms.Length; ++i )
            transforms[i].gameObject.layer = proxy.gameObject.layer;

        // The first attempt returns false when no CharacterShaderEasy renderers exist yet; after
        // waiting one frame, the second attempt runs fully and can fall back to UI-shader
        // renderers.
        if( !SwitchCharacterShader( true ) )
        {
            yield return 0;
            SwitchCharacterShader( false );
        }
    }

    private void CharacterInterfaceLookMaterialUpdated()
    {
        SetMaterialValues();
    }

    private bool SwitchCharacterShader( bool allowEarlyExit = false )
    {
        // Cleared so that repeated switches do not accumulate renderers.
        rendererList.Clear();
        EffectUtilities.GetRenderersWithShader( proxy.transform, rendererList, "Marvel2/CharacterShaderEasy", false );

        if( rendererList.Count == 0 && allowEarlyExit )
            return false;
        
        //get component for interface material and shader
        characterInterfaceLookUtility = PerSceneSingleton<CharacterInterfaceLookUtility>.Instance;
        // SetMaterialValues reads its source values from this material, so it must be assigned
        // before that call.
        characterInterfaceLookUtilityMaterial = characterInterfaceLookUtility.characterInterfaceLookMaterial;

        foreach (Renderer r in rendererList)
        {
            r.material.shader = characterInterfaceLookUtility.characterInterfaceLookShader;
        }

        // UI-shader renderers added here keep their own shader, because the swap loop has already
        // run, and only receive the copied property values.
        if( rendererList.Count == 0 )
        {
            //attempt to switch any character UI shaders
            EffectUtilities.GetRenderersWithShader(proxy.transform, rendererList, "Marvel2/CharacterShaderUI", false);
        }

        SetMaterialValues();

        return rendererList.Count > 0;
    }

    //sync shader properties using values specified by material
    private void SetMaterialValues()
    {
        foreach (Renderer r in rendererList)
        {
            foreach (string s in floatPropertyNames)
            {
                // Renderer.material gives each renderer its own material instance, so other
                // objects sharing the original material are not changed.
                r.material.SetFloat(s, characterInterfaceLookUtilityMaterial.GetFloat(s));
            }

            foreach (string s in colorPropertyNames)
            {
                r.material.SetColor(s, characterInterfaceLookUtilityMaterial.GetColor(s));
            }
        }
    }

    //to be called by PrefabProxy
    public void OnPrefabInstantiated()
    {
        // Runs without the early exit, so the UI-shader fallback also applies.
        SwitchCharacterShader(false);
    }
}
