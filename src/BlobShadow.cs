/*
 * Keeps a blob shadow under a character by averaging the world x and z of its Hip, Spine and Chest
 * bones each frame. Start shrinks the shadow to 70% and finds the bones. If the shadow or any bone
 * is missing, the shadow is never moved.
 */
using UnityEngine;

public class BlobShadow : MonoBehaviour
{
	public GameObject shadowObject;
	
	Transform hip;
	Transform spine;
	Transform chest;
	float blobShadowHeight=0.12f;
	
	void Start () 
	{
		if(shadowObject)
		{
			shadowObject.transform.localScale = shadowObject.transform.localScale * 0.7f;
			shadowObject.transform.localPosition = new Vector3(0, blobShadowHeight, 0);		
		}
	

		hip = EffectUtilities.FindChildRecursive(transform, "Hip");
		spine = EffectUtilities.FindChildRecursive(transform, "Spine");
		chest = EffectUtilities.FindChildRecursive(transform, "Chest");		
	}
	
	void Update () 
	{
		

		if (shadowObject != null && hip!= null && spine != null && chest != null)
		{
			Vector3 hipPos = hip.transform.TransformPoint(Vector3.zero);
			Vector3 spinePos = spine.transform.TransformPoint(Vector3.zero);
			Vector3 chestPos = chest.transform.TransformPoint(Vector3.zero);
			// For bones at x 0, 1 and 2, the sum 3 times .3333f gives about 1.0. The y value is
			// pinned to blobShadowHeight in world space.
			shadowObject.transform.position = new Vector3((hipPos.x + spinePos.x +chestPos.x)*.3333f, blobShadowHeight, (hipPos.z + spinePos.z +chestPos.z)*.3333f);
		}
	}
}
