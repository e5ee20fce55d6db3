using System.Collections;
using UnityEngine;

/// <summary>
/// The bubble on the ground under a model that warns where its coming skill will land: it fills
/// up over the time left until the skill activates, then goes. One bubble per model.
/// </summary>
public class EffectAreaOverlay : MonoBehaviour
{
    private GameObject overlay;

    /// <summary>
    /// Shows the skill's area stepInDistance ahead along facing, filling from fillStart to full
    /// over seconds.
    /// </summary>
    public void ShowOverlay(string skillId, bool isLocalPlayer, float stepInDistance, Vector3 facing, float fillStart, float seconds)
    {
        HideOverlay();

        EffectAreaMeshManager meshes = PerSceneSingleton<EffectAreaMeshManager>.Instance;
        EffectAreaMeshManager.EffectAreaMeshInfo info = meshes.GetAreaOfEffectMeshInfoForSkill(skillId);
        Material template = info.areaIsCircle
            ? (isLocalPlayer ? meshes.playerAreaOfEffectMaterialRadial : meshes.enemyAreaOfEffectMaterialRadial)
            : (isLocalPlayer ? meshes.playerAreaOfEffectMaterialLinear : meshes.enemyAreaOfEffectMaterialLinear);

        overlay = meshes.CreateAreaObject("overlay " + skillId, info, template);
        overlay.transform.parent = transform;
        overlay.transform.position = transform.position + facing * stepInDistance;
        overlay.transform.forward = facing;

        Material material = overlay.GetComponent<MeshRenderer>().material;
        if (material != null)
        {
            material.SetFloat("_Alpha", 1f);
            if (info.areaIsCircle)
            {
                material.SetFloat("_CenterZ", info.areaCenterZ);
                material.SetFloat("_Radius", info.areaRadius);
            }
            else
            {
                material.SetFloat("_NearZ", info.areaNearZ);
                material.SetFloat("_FarZ", info.areaFarZ);
            }
        }
        StartCoroutine(Fill(material, fillStart, seconds));
    }

    public void HideOverlay()
    {
        StopAllCoroutines();
        if (overlay != null)
        {
            Destroy(overlay);
            overlay = null;
        }
    }

    private IEnumerator Fill(Material material, float fillStart, float seconds)
    {
        for (float t = 0f; t < seconds; t += Time.deltaTime)
        {
            if (material != null)
            {
                material.SetFloat("_FillFraction", Mathf.Lerp(fillStart, 1f, t / seconds));
            }
            yield return null;
        }
        HideOverlay();
    }
}
