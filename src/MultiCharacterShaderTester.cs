/*
 * Lays out character prefabs in a grid, one row per inner list of asset paths. Items spread across
 * X within a row, and rows spread across Y. Each character is loaded through a PrefabProxy, and
 * optional follow-up steps run once the load finishes. The constructor fills the path lists. Start
 * logs the row sizes, then creates a placeholder object for each non-empty path, places and turns
 * it, asks its proxy to load, and starts a coroutine for each enabled option. Those coroutines
 * wait on the proxy's WaitForLoad before acting on the loaded children: boosting diffuse on
 * character shader materials, disabling physics, or logging shader names.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml.Serialization;
using UnityEngine;

public class MultiCharacterShaderTester : MonoBehaviour
{
    public Transform entityRoot;

    // Function options
    public bool modifyShaderProperties = false;     // Whether to edit the overall diffuse boost 
    /// <summary>
    /// Unlike the other options, this one is applied straight after ChangeAsset, without waiting
    /// for the load to finish.
    /// </summary>
    public bool switchToInterfaceShader = false;     // Whether to apply an interface shader 
    public bool removeColliders = false;             // Whether to remove colliders after loading to reduce CPU load 
    public bool reportShadersUsed = false;           // Whether to report on shaders after loading 
    public Shader substituteShader = null;           // Which shader to switch to 

    /// <summary>
    /// minX is larger than maxX, so the first item in a row sits at x = 11 and the last at x = -11.
    /// </summary>
    private float minX = 11.0f;
    private float maxX = -11.0f;

    /// <summary>
    /// Both X extras are 0, so every row spans the full width. The last row is lifted 0.5 in Y.
    /// </summary>
    private float maxExtraXSpace = 0.0f;
    private float topRowExtraXSpace = 0.0f;
    private float topRowExtraYSpace = 0.5f;

    /// <summary>
    /// With six rows, the rows sit 2.1 apart: -7, -4.9, -2.8, -0.7, 1.4 and 3.5. The lift on the
    /// last row moves it to 4.0.
    /// </summary>
    private float minY = -7.0f;
    private float maxY = 3.5f;

    /// <summary>
    /// Each row fans from -20 degrees about Y at its first item to +20 degrees at its last.
    /// </summary>
    private float minYRotation = -20.0f;
    private float maxYRotation = 20.0f;

    private List<List<string>> assetList;

    public MultiCharacterShaderTester()
    {
        // Each inner list becomes one row, and the first list is placed lowest in Y. Paths are
        // relative and get the "Assets/Asset Bundles/" prefix in Start.
        assetList = new List<List<string>>
        {
            // Row 1
            new List<string>
            {
                // Heroes
                "Heroes/SpiderMan1_modern/SpiderMan1_body_in_game_model.prefab",
                "Heroes/Blackwidow1_modern/BlackWidow1_body_in_game_model.prefab",
                "Heroes/CaptainAmerica1_classic1/CaptainAmerica1_body_in_game_model.prefab",
                "Heroes/CaptainAmerica2_secret_avengers/CaptainAmerica2_body_in_game_model.prefab",
                // Enemies
                "Enemies/AimTrooper1_modern/AimTrooper1_body_in_game_model.prefab",
                "Enemies/ClaiveGuard_modern/ClaiveGuard_body_in_game_model.prefab",
                // Heroes
                "Heroes/Falcon2_ultimatefalcon/Falcon2_body_in_game_model.prefab",
                "Heroes/Falcon1_modern/Falcon1_modern_in_game_model.prefab",
                "Heroes/Gamora1_movie/Gamora1_body_in_game_model.prefab",
                "Heroes/BlackPanther2_capeandcowl/BlackPanther2_body_in_game_model.prefab",
                "Heroes/NickFury3_agentofshield/NickFury3_body_in_game_model.prefab",
                "Heroes/Punisher2_warjournal/Punisher2_body_in_game_model.prefab",
                "Heroes/SpiderMan3_black/SpiderMan3_body_in_game_model.prefab"
            },

            // Row 2
            new List<string>
            {
                // Enemies
                "Enemies/Builder/Builder1_body_in_game_model.prefab",
                "Enemies/BuilderCreator/BuilderCreator_body_in_game_model.prefab",
                // Heroes
                "Heroes/StarBrand1_modern/StarBrand1_body_in_game_model.prefab",
                "Enemies/Outrider/Outrider_body_in_game_model.prefab",

                "Heroes/BlackBolt2_earthx/BlackBolt2_body_in_game_model.prefab",
                "Heroes/BlackPanther3_thriceblessed/BlackPanther3_body_in_game_model.prefab",
                "Heroes/BlackWidow2_gray/BlackWidow2_body_in_game_model.prefab",
                "Heroes/Daredevil2_yellowandblack/Daredevil2_body_in_game_model.prefab",
                "Heroes/Daredevil3_shadowland/Daredevil3_body_in_game_model.prefab",
                "Heroes/Falcon3_classic/Falcon3_body_in_game_model.prefab",
                "Heroes/Hawkeye3_ronin/Hawkeye3_body_in_game_model.prefab",

                // Enemies
                "Enemies/HydraSoldier1_modern/HydraSoldier1_body_in_game_model.prefab"
            },

            // Row 3
            new List<string>
            {
                "Enemies/Ronan1_movie/Ronan1_body_in_game_model.prefab",
                "Heroes/BlackBolt1_classic/BlackBolt1_body_in_game_model.prefab",
                "Heroes/NickFury1_modern/NickFury1_modern_in_game_model.prefab",
                "Heroes/BlackPanther1_modern/BlackPanther1_body_in_game_model.prefab",
                "Heroes/Thor1_modern/Thor1_modern_in_game_model.prefab",
                "Heroes/Thor3_ultimate/Thor3_body_in_game_model.prefab",
                "Heroes/RocketRaccoon1_movie/RocketRaccoon1_body_in_game_model.prefab",
                "Heroes/SpiderMan5_2099/SpiderMan5_body_in_game_model.prefab",
                "Heroes/Thor2_classic/Thor2_body_in_game_model.prefab",
                "Heroes/Punisher1_classic/Punisher1_body_in_game_model.prefab",
                "Heroes/Gamora2_modern/Gamora2_modern_in_game_model.prefab",
                "Heroes/BlackBolt3_warofkings/BlackBolt3_body_in_game_model.prefab",
                "Heroes/Punisher3_captainpunisher/Punisher3_body_in_game_model.prefab",
                "Heroes/Manifold1_modern/Manifold1_modern_in_game_model.prefab",
            },

            // Row 4
            new List<string>
            {
                "Enemies/ProximaMidnight1_modern/ProximaMidnight1_body_in_game_model.prefab",
                "Heroes/Hawkeye1_modern/hawkeye1_in_game_model.prefab",
                "Enemies/Aleph1/Aleph1_in_game_model.prefab",
                "Heroes/StarLord1_modern/StarLord1_body_in_game_model.prefab",
                "Heroes/SheHulk3_lawyer/SheHulk3_body_in_game_model.prefab",
                "Heroes/IronMan2_SilverCenturion/IronMan2_body_in_game_model.prefab",
                "Heroes/Nova1_sam/Nova1_body_in_game_model.prefab",
                "Heroes/Ironman1_mark3/ironman_1_in_game_model.prefab",
                "Heroes/IronMan3_blackandgold/IronMan3_body_in_game_model.prefab",
                "Heroes/DoctorStrange3_fearitself/DoctorStrange3_body_in_game_model.prefab",
                // Enemies
                "Enemies/Thane1_modern/Thane1_body_in_game_model.prefab",
                "Heroes/SpiderWoman1_modern/SpiderWoman1_body_in_game_model.prefab",
                "Heroes/Daredevil1_modern/Daredevil1_body_in_game_model.prefab",
                "Enemies/GreenGoblin1_classic/GreenGoblin1_body_in_game_model.prefab"
            },

            // Row 5
            new List<string>
            {
                "Heroes/SheHulk1_modern/SheHulk1_body_in_game_model.prefab",
                // Heroes
                "Heroes/ExNihilo2_black/ExNihilo2_body_in_game_model.prefab",
                "Heroes/Groot1_modern/Groot1_body_in_game_model.prefab",
                // Enemies
                "Enemies/Loki1_classic/Loki1_body_in_game_model.prefab",
                // Heroes
                "Heroes/CaptainMarvel2_msmarvel/CaptainMarvel2_body_in_game_model.prefab",
                "Heroes/CaptainMarvel1_modern/CaptainMarvel1_body_in_game_model.prefab",
                "Heroes/Hyperion1_modern/Hyperion1_body_in_game_model.prefab",
                "Enemies/Aleph2/aleph_2_in_game_model.prefab",
                "Heroes/DoctorStrange1_modern/DoctorStrange1_body_in_game_model.prefab",
                "Heroes/CaptainMarvel3_classicmsmarvel/CaptainMarvel3_body_in_game_model.prefab",
                // Enemies
                "Enemies/Gardener/Gardener_body_in_game_model.prefab",
                "Enemies/BlueGardener_modern/BlueGardener_body_in_game_model.prefab",
                // Heroes
                "Heroes/ExNihilo1_yellow/ExNihilo1_body_in_game_model.prefab",
                "Enemies/BaronStrucker1_modern/BaronStrucker1_body_in_game_model.prefab"
            },

            // Row 6
            new List<string>
            {
                // Enemies
                "Enemies/Thanos1_modern/Thanos1_body_in_game_model.prefab",
                "Enemies/CaretakerMech/CaretakerMech_body_in_game_model.prefab",
                "Heroes/Hulk1_modern1/hulk_1_in_game_model.prefab",
                "Enemies/Kingpin1_modern/Kingpin1_body_in_game_model.prefab",
                "Enemies/Blackdwarf1_modern/blackdwarf1_in_game_model.prefab",
                "Enemies/Modok1_classic/Modok1_body_in_game_model.prefab",
                "Enemies/Venom1_classic/Venom1_body_in_game_model.prefab",
                // Heroes
                "Heroes/Hulk3_indestructibleHulk/Hulk3_body_in_game_model.prefab"
            }
        };
    }

	// Use this for initialization
    void Start()
    {
        {
            // Counts rows from 1 and only logs them.
            int i = 0;
            foreach (List<string> assetRow in assetList)
            {
                ++i;
                Log.Warning("@@@@@@@@ Row {0} has {1} items.", i, assetRow.Count);
            }
        }

        int numberRows = assetList.Count;
        int rowIndex = 0;
        foreach (List<string> assetRow in assetList)
        {
            int numberItems = assetRow.Count;
            for (int assetIndex = 0; assetIndex < numberItems; ++assetIndex)
            {
                // Null or empty entries are skipped, but assetIndex still advances, so they leave
                // a gap in the row.
                if (!String.IsNullOrEmpty(assetRow[assetIndex]))
                {
                    string path = "Assets/Asset Bundles/" + assetRow[assetIndex];
                    Log.Warning("@@@@@@@@ path = {0}", path);
                    // (numberRows - 1) / 2 uses integer division, giving 2 for six rows, so
                    // rowScale runs -0.8, -0.4, 0, 0.4, 0.8, 1.2. Squared and multiplied by
                    // maxExtraXSpace, which is currently 0, it adds no extra space.
                    float rowScale = (2 * (rowIndex - (numberRows - 1) / 2)) / (float)(numberRows - 1);
                    float rowExtraSpace = maxExtraXSpace * rowScale * rowScale;
                    float rowExtraYSpace = 0.0f;
                    if (rowIndex == numberRows - 1)
                    {
                        rowExtraSpace += topRowExtraXSpace;
                        rowExtraYSpace = topRowExtraYSpace;
                    }

                    float minXToUse = minX + rowExtraSpace;
                    float maxXToUse = maxX - rowExtraSpace;
                    float minYToUse = minY + rowExtraYSpace;
                    float maxYToUse = maxY + rowExtraYSpace;

                    // In a row of 13 items, X steps by -22/12 ≈ -1.83, from 11 down to -11. A row
                    // with a single item divides 0 by 0 here, which gives NaN.
                    float xPosition = minXToUse + (maxXToUse - minXToUse) * assetIndex / (numberItems - 1);
                    float yPosition = minYToUse + (maxYToUse - minYToUse) * rowIndex / (numberRows - 1);
                    float zPosition = 0.0f;

                    // In a row of 13 items, the middle item (index 6) gets 0 degrees.
                    float yRotationInDegrees = minYRotation + (maxYRotation - minYRotation) * assetIndex / (numberItems - 1);

                    // Named by column and row, for example "3 x 0".
                    GameObject deathSlotObject = new GameObject();
                    deathSlotObject.name = string.Format("{0} x {1}", assetIndex, rowIndex);
                    deathSlotObject.transform.parent = entityRoot;
                    deathSlotObject.transform.localPosition = new Vector3(xPosition, yPosition, zPosition);
                    deathSlotObject.transform.localRotation = Quaternion.Euler(0, yRotationInDegrees, 0);
                    deathSlotObject.AddComponent<PrefabProxy>();
                    // Gives the proxy the full asset path to load. The loaded model appears
                    // beneath this placeholder object.
                    deathSlotObject.GetComponent<PrefabProxy>().ChangeAsset(path);

                    if (modifyShaderProperties)
                    {
                        // Each enabled option starts its own coroutine, and each one waits on the
                        // same proxy load independently.
                        StartCoroutine(WaitForLoad(deathSlotObject.GetComponent<PrefabProxy>()));
                    }
                    if (switchToInterfaceShader)
                    {
                        CharacterInterfaceLook.SwitchCharacterShaderToInterfaceLook(deathSlotObject, null);
                    }
                    if (removeColliders)
                    {
                        StartCoroutine(RemoveColliderAfterLoad(deathSlotObject.GetComponent<PrefabProxy>()));
                    }

                    if (reportShadersUsed)
                    {
                        StartCoroutine(ReportShadersUsedAfterLoad(deathSlotObject.GetComponent<PrefabProxy>()));
                    }
                }
             }
            rowIndex++;
        }
    }

    IEnumerator WaitForLoad(PrefabProxy proxy)
    {
        Log.Warning("WaitForLoad - start");
        // Yields until the proxy's own WaitForLoad coroutine completes, so the shader change runs
        // only on loaded renderers.
        yield return StartCoroutine(proxy.WaitForLoad());
        ModifyCharacterShader(proxy);
        Log.Warning("WaitForLoad - end");
    }

    IEnumerator RemoveColliderAfterLoad(PrefabProxy proxy)
    {
        Log.Warning("RemoveColliderAfterLoad - start");
        yield return StartCoroutine(proxy.WaitForLoad());
        // GetComponentsInChildren also covers the proxy object itself. By default it skips
        // inactive children.
        Collider[] findColliders = proxy.gameObject.GetComponentsInChildren<Collider>();
        foreach (Collider findCollider in findColliders)
        {
            findCollider.enabled = false;
        }

        Rigidbody[] findRigidBodies = proxy.gameObject.GetComponentsInChildren<Rigidbody>();
        foreach (Rigidbody findRigidBody in findRigidBodies)
        {
            // Making the bodies kinematic stops physics from moving them without removing them.
            findRigidBody.isKinematic = true;
        }
        Log.Warning("RemoveColliderAfterLoad - end");
    }

    IEnumerator ReportShadersUsedAfterLoad(PrefabProxy proxy)
    {
        yield return StartCoroutine(proxy.WaitForLoad());
        List<Renderer> rendererList = new List<Renderer>();
        List<ParticleSystem> particleSystemList = new List<ParticleSystem>();

        // Both lists are gathered depth-first from the proxy down, with children before their
        // parent.
        GetAllRenderers(proxy.transform, rendererList);
        GetAllParticleSystems(proxy.transform, particleSystemList);
        foreach (Renderer findRenderer in rendererList)
        {
            // Particle renderers are skipped here because the next loop reports them through their
            // ParticleSystem.
            if (findRenderer.GetType() != typeof(ParticleSystemRenderer))
            {
                // Takes the model name from the proxy's first child. Reading .material gives this
                // renderer its own material instance. Any shader other than the expected character
                // shader is flagged.
                Log.Warning("  >>>> Renderer - {0} - {1} - {2}{3}", proxy.name, proxy.transform.GetChild(0).name, findRenderer.material.shader.name, findRenderer.material.shader.name != "Marvel2/CharacterShaderEasy" ? " - NON-STANDARD MESH SHADER" : string.Empty);
            }
        }
        foreach (ParticleSystem findParticleSystem in particleSystemList)
        {
            // Any particle shader other than the expected additive one is flagged.
            Log.Warning("  >>>> Particle - {0} - {1} - {2}{3}", proxy.name, proxy.transform.GetChild(0).name, findParticleSystem.renderer.material.shader.name, findParticleSystem.renderer.material.shader.name != "Mobile/Particles/Additive" ? " - NON-STANDARD PARTICLE SHADER" : string.Empty);
        }
    }

    /// <summary>
    /// Post-order recursion. For a parent P with children A and B, the list becomes A, B, P.
    /// </summary>
    public static void GetAllRenderers(Transform t, List<Renderer> rendererList)
    {
        Renderer r = t.GetComponent<Renderer> ();
        int n = t.childCount;
        for (int i = 0; i < n; ++i) {
            GetAllRenderers (t.GetChild (i), rendererList);
        }

        // Add ourselves last so we're in depth-first order.
        if (r) {
            rendererList.Add (r);
        }
    }

    /// <summary>
    /// Same traversal order as GetAllRenderers, but it collects ParticleSystem components.
    /// </summary>
    public static void GetAllParticleSystems(Transform t, List<ParticleSystem> particleSystemList)
    {
        ParticleSystem p = t.GetComponent<ParticleSystem> ();
        int n = t.childCount;
        for (int i = 0; i < n; ++i) {
            GetAllParticleSystems (t.GetChild (i), particleSystemList);
        }

        // Add ourselves last so we're in depth-first order.
        if (p) {
            particleSystemList.Add (p);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Collects renderers using the named character shader below the proxy and sets _DiffuseBoost
    /// to 0.75 on each. Going through .material changes only this renderer's own instance, so other
    /// objects sharing the original material are left alone.
    /// </summary>
    private void ModifyCharacterShader(PrefabProxy proxy)
    {
        Log.Warning("Ready to look at game object with proxy {0}", proxy.gameObject.name);
        List<Renderer> rendererList = new List<Renderer>();
        EffectUtilities.GetRenderersWithShader(proxy.transform, rendererList, "Marvel2/CharacterShaderEasy", false);
        Log.Warning("Found {0} renderers", rendererList.Count);

        foreach (Renderer findRenderer in rendererList)
        {
            Material mat = findRenderer.material;
            mat.SetFloat("_DiffuseBoost", 0.75f);
        }
    }
}
