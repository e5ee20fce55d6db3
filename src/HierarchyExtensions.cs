using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers on the object hierarchy: copies of a template made under a parent, numbered items made
/// from a template, the first component of a kind under an object, an object's path, a move by an
/// offset, and a message to every root object.
/// </summary>
public static class HierarchyExtensions
{
	/// <summary>
	/// A copy of the template under the parent, keeping the template's local position, rotation and
	/// scale.
	/// </summary>
	public static T InstantiateAsChild<T>(this Transform parent, T template) where T : Object
	{
		T copy = (T)Object.Instantiate(template);
		Transform from = TransformOf(template);
		Transform to = TransformOf(copy);
		to.parent = parent;
		to.localPosition = from.localPosition;
		to.localRotation = from.localRotation;
		to.localScale = from.localScale;
		return copy;
	}

	public static T InstantiateAsChild<T>(this GameObject parent, T template) where T : Object
	{
		return parent.transform.InstantiateAsChild(template);
	}

	/// <summary>
	/// The items named nameFormat with 0 to count-1, as siblings of the template: an item already
	/// there (from an earlier call) is used again, a missing one is copied from the template. The
	/// items are switched on, the template and the numbered items past count switched off.
	/// </summary>
	public static GameObject[] CreateOrInstantiateAsTemplate(this GameObject template, int count, string nameFormat = "item{0:00}")
	{
		Transform parent = template.transform.parent;
		GameObject[] items = new GameObject[count];
		List<string> names = new List<string>();
		for (int i = 0; i < count; i++)
		{
			string name = string.Format(nameFormat, i);
			names.Add(name);
			Transform found = parent.Find(name);
			GameObject item = found != null ? found.gameObject : parent.InstantiateAsChild(template);
			item.name = name;
			item.SetActive(true);
			items[i] = item;
		}

		for (int i = count; ; i++)
		{
			string name = string.Format(nameFormat, i);
			Transform extra = parent.Find(name);
			if (names.Contains(name) || extra == null)
			{
				break;
			}
			extra.gameObject.SetActive(false);
		}

		template.SetActive(false);
		return items;
	}

	/// <summary>
	/// The first T on the object or under it, switched off or not; null when there is none.
	/// </summary>
	public static T FindComponent<T>(this GameObject root) where T : Component
	{
		T[] found = root.GetComponentsInChildren<T>(true);
		return found.Length > 0 ? found[0] : null;
	}

	public static T FindComponent<T>(this Component root) where T : Component
	{
		return root.gameObject.FindComponent<T>();
	}

	/// <summary>
	/// The object's names from its root down, e.g. "UI Root/Camera/Panel".
	/// </summary>
	public static string PathName(this GameObject target)
	{
		string path = target.name;
		for (Transform parent = target.transform.parent; parent != null; parent = parent.parent)
		{
			path = parent.name + "/" + path;
		}
		return path;
	}

	public static void AddLocalPosition(this Transform target, Vector3 offset)
	{
		target.localPosition += offset;
	}

	/// <summary>
	/// Puts the child under the parent.
	/// </summary>
	public static void MakeChild(this Transform parent, Transform child)
	{
		child.parent = parent;
	}

	/// <summary>
	/// Destroys every object under the parent (at the end of the frame, as Destroy does).
	/// </summary>
	public static void DestroyChildren(this Transform parent)
	{
		foreach (Transform child in parent)
		{
			Object.Destroy(child.gameObject);
		}
	}

	/// <summary>
	/// Every object under the parent, at any depth, switched off or not; not the parent itself.
	/// </summary>
	public static Transform[] GetAllChildrenRecursively(this Transform parent)
	{
		List<Transform> all = new List<Transform>(parent.GetComponentsInChildren<Transform>(true));
		all.Remove(parent);
		return all.ToArray();
	}

	/// <summary>
	/// The T on the named child of the parent; null when there is no such child or component.
	/// </summary>
	public static T FindChild<T>(this Transform parent, string name) where T : Component
	{
		Transform child = parent.Find(name);
		return child != null ? child.GetComponent<T>() : null;
	}

	/// <summary>
	/// Sends the message to every active root object and everything under it.
	/// </summary>
	public static void BroadcastToAll(string message)
	{
		foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
		{
			if (go.transform.parent == null)
			{
				go.BroadcastMessage(message, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	static Transform TransformOf(Object target)
	{
		GameObject go = target as GameObject;
		return go != null ? go.transform : ((Component)target).transform;
	}
}
