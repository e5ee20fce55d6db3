using UnityEngine;
using System.Collections.Generic;

//per scene singleton component that syncs up a copy of the character shader material with the values for a control copy
//other character shaders can use this copy to sync their own values up if they want to reference the same properties
public class CharacterInterfaceLookUtility : PerSceneSingleton<CharacterInterfaceLookUtility>
{
    public Shader characterInterfaceLookShader;
    public Material characterInterfaceLookMaterial;
    /// <summary>
    /// Public so it can be set in the inspector; this code never reads it.
    /// </summary>
    public bool enableMaterialChangeUpdates = false;

    //the properties we want to keep in sync with the ones specified on the material
    private static List<string> floatPropertyNames = new List<string>
    {
        "_DiffuseBoost",
        "_BrightnessGamma",
        "_KickerHardness",
        "_KickerBoost",
        "_KickerIntensity",
        "_KickerFadePower"
    };

    private static List<string> colorPropertyNames = new List<string>
    {
        "_KickerColor"
    };

    /// <summary>
    /// Hold the values read in Start; each name is added once, and Dictionary.Add throws on a
    /// duplicate, so Start must run only once.
    /// </summary>
    private Dictionary<string, float> floatPropertyValues = new Dictionary<string, float>();
    private Dictionary<string, Color> colorPropertyValues = new Dictionary<string, Color>();

    private float lastUpdateTime;
    
    public delegate void CharacterInterfaceLookMaterialUpdatedDelegate();
    public event CharacterInterfaceLookMaterialUpdatedDelegate CharacterInterfaceLookMaterialUpdated = delegate {};

    private void Start()
    {
        // With no material assigned, the cached values stay empty.
        if( characterInterfaceLookMaterial == null )
            return;

        foreach (string s in floatPropertyNames)
        {
            floatPropertyValues.Add(s, characterInterfaceLookMaterial.GetFloat(s));
        }

        foreach (string s in colorPropertyNames)
        {
            colorPropertyValues.Add(s, characterInterfaceLookMaterial.GetColor(s));
        }

        // Uses real time rather than scaled time, so the timestamp is unaffected by the game's
        // time scale.
        lastUpdateTime = Time.realtimeSinceStartup;
    }
}
