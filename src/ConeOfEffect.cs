/*
 * Draws a flat ring sector between distMin and distMax, centred on the object's forward direction,
 * as a fan of quads rebuilt in world space every frame. Start creates the mesh with upward
 * normals, zero UVs and a translucent yellow material when none is assigned. Update recomputes the
 * vertices and triangles and draws the mesh with an identity transform.
 */
using UnityEngine;

public class ConeOfEffect : MonoBehaviour
{
	public Material material;
	private Mesh mesh;
	public int quality = 10;
	/// <summary>
	/// Half-width of the sector in degrees; the full sector spans twice this value.
	/// </summary>
	[HideInInspector][SerializeField]public float angleFov = 60.0f;
	[HideInInspector][SerializeField]public float distMin = 0.5f;
	[HideInInspector][SerializeField]public float distMax = 10.0f;
	
	void Start () 
	{
		if(material == null)
		{
			material = new Material(Shader.Find("Transparent/Diffuse"));
			// The Color32 byte components here are scaled to the 0-1 range on conversion.
			material.color = new Color32(255, 255, 0, 64);			
		}

		mesh = new Mesh();
		mesh.vertices = new Vector3[quality * 4];		
		mesh.triangles = new int[quality * 6];	
				
		Vector3[] normals = new Vector3[quality * 4];
		Vector2[] uv = new Vector2[quality * 4];
		
		// Normals and UVs
		for (int i = 0; i < uv.Length; i++)
			uv[i] = new Vector2(0.0f, 0.0f);
		for (int i = 0; i < normals.Length; i++)
			normals[i] = new Vector3(0.0f, 1.0f, 0.0f);
		mesh.uv = uv;
		mesh.normals = normals;
	}
	
	void Update () 
	{
		// Calculate angles
		float fwdAngle = GetForwardAngle();
		float startRad = fwdAngle - angleFov;
		float endRad = fwdAngle + angleFov;

		// Each of the quality segments covers an equal slice. With angleFov 60 and quality 10, the
		// 120-degree span gives 12 degrees per segment.
		float arc = (endRad - startRad) / quality;
		float startAngle = startRad;
		float endAngle = startRad + arc;
		
		Vector3 v1 = Vector3.zero;
		Vector3 v2 = Vector3.zero;
		Vector3 v3 = Vector3.zero;
		Vector3 v4 = Vector3.zero;
		
		// All vertices
		Vector3[] verts = new Vector3[quality * 4];
		
		// All triangles
		int[] tris = new int[quality * 6];
		
		// Radius to vertices
		for(var i = 0; i < quality; ++i) 
		{
        	// Directions use (sin a, 0, cos a), so angle 0 points along +z and angle 90 along +x.
        	Vector3 startDir = new Vector3(Mathf.Sin(Mathf.Deg2Rad*(startAngle)), 0, Mathf.Cos(Mathf.Deg2Rad*(startAngle)));
			Vector3 endDir = new Vector3(Mathf.Sin(Mathf.Deg2Rad*(endAngle)), 0, Mathf.Cos(Mathf.Deg2Rad*(endAngle)));
			
			v1 = transform.position + startDir * distMin;
			v2 = transform.position + startDir * distMax;
			v3 = transform.position + endDir * distMax;
			v4 = transform.position + endDir * distMin;


			// Triangles
			int v1Index = i * 4 + 0;
			int v2Index = i * 4 + 1;
			int v3Index = i * 4 + 2;
			int v4Index = i * 4 + 3;
			
			verts[v1Index] = v1;
			verts[v2Index] = v2;
			verts[v3Index] = v3;
			verts[v4Index] = v4;

			// Two triangles per segment, v1-v2-v3 and v3-v4-v1, cover the quad from the inner
			// radius to the outer one.
			tris[i*6+0] = v1Index;
			tris[i*6+1] = v2Index;
			tris[i*6+2] = v3Index;
			tris[i*6+3] = v3Index;
			tris[i*6+4] = v4Index;
			tris[i*6+5] = v1Index;
			
			// Next arc section
			startAngle += arc;
			endAngle += arc;
		}
		
		mesh.vertices = verts;		
		mesh.triangles = tris;

		mesh.RecalculateBounds();
		Graphics.DrawMesh(mesh, Vector3.zero, Quaternion.identity, material, 0);
	}
	
	float GetForwardAngle()
	{
		// Converts forward into the same sin/cos convention. Forward along +z gives 90 - 90 = 0,
		// and forward along +x gives 90.
		return 90.0f - Mathf.Rad2Deg * Mathf.Atan2(transform.forward.z, transform.forward.x);		
	}
}
