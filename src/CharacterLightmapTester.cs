/*
 * Half a second after start, fills a grid of character prefab instances under characterRoot. Each
 * instance is set to the environment lightmap and starts a spawn overlay effect with physical
 * affinity.
 */
using System;
using TaltaDor.DataModel;
using UnityEngine;

public class CharacterLightmapTester : MonoBehaviour
{
    public Transform characterRoot;
    public GameObject characterModelPrefab;

	// Use this for initialization
	void Start ()
	{
        // Invoke calls the method by its name string, so renaming MakeAllCharacters breaks this
        // call silently.
        Invoke("MakeAllCharacters", 0.5f);
	}

    private void MakeAllCharacters()
    {
        // The range -20 to 20 in steps of 2 gives 21 positions per axis, so 441 characters in all.
        for (int j = -20; j <= 20; j += 2)
        {
            for (int k = -20; k <= 20; k += 2)
            {
                MakeCharacter(j, k);
            }
        }
    }

    private void MakeCharacter(float x, float z)
    {
        GameObject newCharacter = UnityEngine.Object.Instantiate(characterModelPrefab) as GameObject;
        newCharacter.transform.parent = characterRoot;
        newCharacter.transform.localPosition = new Vector3(x, 0, z);
        // Each character is turned 180 degrees about Y.
        newCharacter.transform.localRotation = Quaternion.Euler(0, 180.0f, 0);

        CharacterShaderController cc = newCharacter.GetComponent<CharacterShaderController>();
        // Adds the component when the prefab lacks it, so the prefab does not need to carry it.
        if (cc == null)
        {
            newCharacter.AddComponent<CharacterShaderController>();
            cc = newCharacter.GetComponent<CharacterShaderController>();
        }

        cc.SetEnvironmentLightmap();

        CharacterAffinityOverlay cv = newCharacter.GetComponent<CharacterAffinityOverlay>();
        if (cv == null)
        {
            newCharacter.AddComponent<CharacterAffinityOverlay>();
            cv = newCharacter.GetComponent<CharacterAffinityOverlay>();
        }

        cv.StartSpawnOverlayEffect(DamageAffinity.Physical);
    }
}
