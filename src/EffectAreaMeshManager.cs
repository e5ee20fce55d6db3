using System.Collections.Generic;
using UnityEngine;
using TaltaDor.DataModel;

/// <summary>
/// Builds the flat meshes that show where a skill reaches, facing +z from the caster: a disc, or a
/// strip that widens with its arc. A skill's effect area is built once and kept; the aiming and
/// sweep objects of the local player and the overlays of telegraphed attacks show them.
/// </summary>
public class EffectAreaMeshManager : PerSceneSingleton<EffectAreaMeshManager>
{
    public class EffectAreaMeshInfo
    {
        public Mesh mesh;
        public bool areaIsCircle;
        public float areaNearZ;
        public float areaFarZ;
        public float areaCenterZ;
        public float areaRadius;
    }

    private const int circleSegments = 32;

    // Inspector binding
    public Material playerAreaOfEffectMaterialRadial;
    public Material playerAreaOfEffectMaterialLinear;
    public Material enemyAreaOfEffectMaterialRadial;
    public Material enemyAreaOfEffectMaterialLinear;
    public Material playerAreaOfEffectSkillSweepMaterial;
    public Material playerAreaOfEffectSkillSweepDimmedMaterial;

    private readonly Dictionary<string, EffectAreaMeshInfo> effectAreas = new Dictionary<string, EffectAreaMeshInfo>();

    /// <summary>The area the skill's effect covers, built on first use.</summary>
    public EffectAreaMeshInfo GetAreaOfEffectMeshInfoForSkill(string skillId)
    {
        EffectAreaMeshInfo info;
        if (!effectAreas.TryGetValue(skillId, out info))
        {
            Skill skill = Model.Instance.Skills[skillId];
            info = MakeInfo(skill.EffectRadius, skill.EffectRadius2, skill.EffectOffset, skill.EffectDistance);
            effectAreas[skillId] = info;
        }
        return info;
    }

    /// <summary>Where the local player's aimed skill will land.</summary>
    public GameObject CreateAreaEffectMeshGameObjectForSkillAiming(string skillId)
    {
        EffectAreaMeshInfo info = GetAreaOfEffectMeshInfoForSkill(skillId);
        return CreateAreaObject("aim " + skillId, info, info.areaIsCircle ? playerAreaOfEffectMaterialRadial : playerAreaOfEffectMaterialLinear);
    }

    /// <summary>Everywhere the local player's skill can be aimed: its target area.</summary>
    public GameObject CreateSkillSweepGameObject(string skillId)
    {
        Skill skill = Model.Instance.Skills[skillId];
        EffectAreaMeshInfo info = MakeInfo(skill.TargetRadius, skill.TargetRadius2, skill.TargetOffset, skill.TargetDistance);
        return CreateAreaObject("sweep " + skillId, info, playerAreaOfEffectSkillSweepMaterial);
    }

    public GameObject CreateAreaObject(string name, EffectAreaMeshInfo info, Material material)
    {
        GameObject area = new GameObject(name);
        area.AddComponent<MeshFilter>().mesh = info.mesh;
        area.AddComponent<MeshRenderer>().material = material;
        return area;
    }

    /// <summary>
    /// A skill area from its data: with no distance, a disc of radius about offset; else a strip
    /// from offset to offset plus distance, radius to each side at its near end and radius2 (when
    /// set, else radius) at its far end.
    /// </summary>
    private EffectAreaMeshInfo MakeInfo(double radius, double radius2, double offset, double distance)
    {
        EffectAreaMeshInfo info = new EffectAreaMeshInfo();
        if (distance > 0)
        {
            double farRadius = radius2 > 0 ? radius2 : radius;
            float arcDegrees = 2f * Mathf.Atan2((float)(farRadius - radius), (float)distance) * Mathf.Rad2Deg;
            info.mesh = GetAreaOfEffectMesh(arcDegrees, (float)(offset + distance), (float)offset, (float)(2 * radius),
                out info.areaIsCircle, out info.areaNearZ, out info.areaFarZ, out info.areaCenterZ, out info.areaRadius);
        }
        else
        {
            info.mesh = GetAreaOfEffectMesh(0f, (float)(offset + radius), (float)(offset - radius), 0f,
                out info.areaIsCircle, out info.areaNearZ, out info.areaFarZ, out info.areaCenterZ, out info.areaRadius);
        }
        return info;
    }

    /// <summary>
    /// With no width, a disc spanning minRange to maxRange along z. With a width, a strip from
    /// minRange to maxRange, width wide at its near end and widening by arcDegrees toward the far
    /// end.
    /// </summary>
    public Mesh GetAreaOfEffectMesh(float arcDegrees, float maxRange, float minRange, float width,
        out bool isCircle, out float nearZ, out float farZ, out float centerZ, out float radius)
    {
        nearZ = Mathf.Min(minRange, maxRange);
        farZ = Mathf.Max(minRange, maxRange);
        centerZ = (nearZ + farZ) * 0.5f;
        radius = (farZ - nearZ) * 0.5f;
        isCircle = width <= 0f;

        Mesh mesh = new Mesh();
        if (isCircle)
        {
            Vector3[] vertices = new Vector3[circleSegments + 1];
            int[] triangles = new int[circleSegments * 3];
            vertices[0] = new Vector3(0f, 0f, centerZ);
            for (int i = 0; i < circleSegments; i++)
            {
                float angle = 2f * Mathf.PI * i / circleSegments;
                vertices[i + 1] = new Vector3(radius * Mathf.Sin(angle), 0f, centerZ + radius * Mathf.Cos(angle));
                triangles[i * 3] = 0;
                triangles[i * 3 + 1] = i + 1;
                triangles[i * 3 + 2] = (i + 1) % circleSegments + 1;
            }
            mesh.vertices = vertices;
            mesh.triangles = triangles;
        }
        else
        {
            float nearHalf = width * 0.5f;
            float farHalf = nearHalf + (farZ - nearZ) * Mathf.Tan(arcDegrees * 0.5f * Mathf.Deg2Rad);
            mesh.vertices = new Vector3[]
            {
                new Vector3(-nearHalf, 0f, nearZ), new Vector3(nearHalf, 0f, nearZ),
                new Vector3(farHalf, 0f, farZ), new Vector3(-farHalf, 0f, farZ),
            };
            mesh.triangles = new int[] { 0, 3, 2, 0, 2, 1 };
        }
        mesh.RecalculateBounds();
        return mesh;
    }
}
