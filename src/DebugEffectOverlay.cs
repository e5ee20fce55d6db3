/*
 * Shows an effect area as a flat quad that tapers from radius1 to radius2 along forward, with a
 * flattened capsule disc at each end. Awake builds the four-vertex mesh and both caps. SetVisible
 * works out the end centres and places the caps. Update then redraws the quad while visible, or
 * parks both caps far off-scene while hidden.
 */
using UnityEngine;

public class DebugEffectOverlay : MonoBehaviour
{
	public Material material;
	private Mesh mesh;
	private GameObject endCap1;
	private GameObject endCap2;
	private bool visible;
	private Vector3 startCenterPos;
	private Vector3 endCenterPos;
	private Vector3 right;
	[HideInInspector][SerializeField]public float radius1;
	[HideInInspector][SerializeField]public float radius2;
	[HideInInspector][SerializeField]public float offset;
	[HideInInspector][SerializeField]public float distance;
	[HideInInspector][SerializeField]public Vector3 forward;
	[HideInInspector][SerializeField]public Vector3 origin;

	Vector3 outOfScene = new Vector3(-1e6f, 1e6f, -1e6f);
	
	void Awake () 
	{
		mesh = new Mesh();
		mesh.vertices = new Vector3[4];		
		// Vertices 0 and 1 are the left and right of the start edge, and 2 and 3 those of the end
		// edge, so these two triangles cover the trapezoid.
		mesh.triangles = new int[6]{0, 2, 1, 2, 3, 1};			
				
		Vector3[] normals = new Vector3[4];
		Vector2[] uv = new Vector2[4];
		for (int i = 0; i < uv.Length; i++)
			uv[i] = new Vector2(0.0f, 0.0f);
		for (int i = 0; i < normals.Length; i++)
			normals[i] = new Vector3(0.0f, 1.0f, 0.0f);
		mesh.uv = uv;
		mesh.normals = normals;

		endCap1 = GameObject.CreatePrimitive(PrimitiveType.Capsule);
		endCap1.name = name + "_effect_overlay_origin";
		endCap1.renderer.material.color = new Color(255, 255, 0, 64);
		// The colliders are removed so the caps only render.
		Destroy(endCap1.GetComponent<CapsuleCollider>());	

		endCap2 = GameObject.CreatePrimitive(PrimitiveType.Capsule);
		endCap2.name = name + "_effect_overlay_terminus";
		endCap2.renderer.material.color = new Color(255, 255, 0, 64);
		Destroy(endCap2.GetComponent<CapsuleCollider>());	

		if(material == null)
			material = endCap1.renderer.material;
	}
	
	void Update () 
	{
		if(visible)
		{
			Vector3[] verts = new Vector3[4];
			verts[0] = startCenterPos - radius1 * right;
			verts[1] = startCenterPos + radius1 * right;
			verts[2] = endCenterPos - radius2 * right;
			verts[3] = endCenterPos + radius2 * right;				
			
			mesh.vertices = verts;		
			mesh.RecalculateBounds();
			Graphics.DrawMesh(mesh, Vector3.zero, Quaternion.identity, material, 0);
		}
		else
		{
			endCap1.transform.position = outOfScene;
			endCap2.transform.position = outOfScene;
		}
	}	

	public void SetVisible(bool bVisible)
	{
		visible = bVisible;
		if(visible)
		{
			// Centres and cap placement are computed only here. Changes to origin, forward, offset
			// or distance take effect only after another SetVisible(true).
			startCenterPos = origin + forward * offset;
			endCenterPos = origin + forward * (offset + distance);
			// Cross(up, forward) is horizontal and at right angles to forward. For example,
			// forward (0,0,1) gives right (1,0,0).
			right = Vector3.Cross(Vector3.up, forward);

			if(endCap1 != null && endCap2 != null)
			{
				// The capsule primitive is one unit wide, so a scale of 2r gives a disc of radius
				// r, and 0.01 flattens it. For example, radius1 0.5 gives scale 1.
				endCap1.transform.localScale = new Vector3(radius1 * 2, 0.01f, radius1 * 2);	
				endCap1.transform.position = startCenterPos;				
				
				endCap2.transform.localScale = new Vector3(radius2 * 2, 0.01f, radius2 * 2);	
				endCap2.transform.position = endCenterPos;				
			}
		}
	}
	
	void OnDestroy()
	{
		// The caps are separate scene objects, not children, so they are destroyed here along with
		// the overlay.
		Destroy(endCap1);
		Destroy(endCap2);
	}
}
