/*
 * At Start, loads the named Resources prefab and instantiates it as a child at the local origin
 * with unit scale. It then sizes the UIWidget returned by FindComponent to match this object's
 * required UIWidget.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class InstantiateResourceWidget : MonoBehaviour
{
	public string resourceName;

	void Start()
	{
		UIWidget mainWidget = gameObject.GetComponent<UIWidget>();

		GameObject resourceObj = Instantiate(Resources.Load(resourceName)) as GameObject;
		resourceObj.transform.parent = gameObject.transform;
		resourceObj.transform.localScale = Vector3.one;
		resourceObj.transform.localPosition = Vector3.zero;

		UIWidget resourceWidget = resourceObj.FindComponent<UIWidget>();
		resourceWidget.height = mainWidget.height;
		resourceWidget.width = mainWidget.width;
	}
}
