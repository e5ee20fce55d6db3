/*
 * Loads a prefab through BaseProxy and clones it as a child of this object, then broadcasts
 * OnPrefabInstantiated.
 */
using UnityEngine;
using System.Collections;


public class InstanceProxy : BaseProxy<GameObject>
{
	public const string kOnPrefabInstantiated = "OnPrefabInstantiated";

	protected GameObject template;
	protected bool ready;

	public IEnumerator WaitForLoad() 
	{
		while (!ready) {
			yield return 0;
		}
	}

	public GameObject Instantiate()
	{
		// Unity reports a destroyed component as null.
		if(this == null) {
			return null;
		}

		if (template == null) return null;
		GameObject lr = Instantiate(template) as GameObject;
		transform.MakeChild(lr.transform);
		// The broadcast reaches this object and every child, including the new clone.
		BroadcastMessage(kOnPrefabInstantiated, SendMessageOptions.DontRequireReceiver);
		return lr;
	}
	
	protected override void ClearAsset()
	{
		ready = false;
	}
	
	protected override void ProcessAsset(GameObject asset, bool wasImmediate)
	{
		template = asset;
		ready = true;
	}
}
