/*
 * Shows a prefab loaded through BaseProxy as a child of this object, toggling the optional standin
 * and error standin and broadcasting a message when content is instantiated or cleared.
 * ChangeAsset can also take over another proxy's already-instantiated children instead of loading
 * again. isReady is set once content or a failed result is in place, and WaitForLoad polls it each
 * frame.
 */
using UnityEngine;
using System.Collections;

public class PrefabProxy : BaseProxy<GameObject>
{
	public const string kOnPrefabInstantiated = "OnPrefabInstantiated";
	public const string kOnPrefabCleared = "OnPrefabCleared";

	public GameObject standin; //optional
	public GameObject errorStandin; //also optional but used to signal an error

	public bool resetTransformOnLoad = false;

	public bool isReady = false;

	public AllowAsync AsyncLoadingMode {
		get {
			return allowAsync;
		}
		set {
			allowAsync = value;
		}
	}

	void Start()
	{
		if (errorStandin != null)
		{
			errorStandin.SetActive(false);
		}
	}

	public void ChangeAsset(PrefabProxy other) {
		if (this == null)
			return;

		if (other != null && other.transform.childCount > 0)
		{
			if (assetPath.isValid)
			{
				Clear();
			}
			if (standin != null)
			{
				standin.SetActive(false);
			}

			// The loop relies on MakeChild moving the child out of other, so index 0 names a
			// different child on each pass.
			while (other.transform.childCount > 0)
			{
				Transform child = other.transform.GetChild(0);
				transform.MakeChild(child);
				if (resetTransformOnLoad)
				{
					child.localPosition = Vector3.zero;
					child.localRotation = Quaternion.identity;
					child.localScale = Vector3.one;
				}
			}

			assetPath = other.assetPath;
			// Emptying the source's path hands the content over to this proxy.
			other.assetPath = string.Empty;
			loadCompleted = true;
			isReady = true;
		}
		else if (other != null)
		{
			base.ChangeAsset(other.assetPath);
		}
	}

	public IEnumerator WaitForLoad()
	{
		while (isReady == false)
		{
			yield return 0;
		}
	}

	#region BaseProxy methods

	protected override void ClearAsset()
	{
		isReady = false;
		Transform t = transform;
		// There is no increment: setting parent to null detaches each child and shrinks
		// childCount, so index 0 is reused until no children remain.
		for (int i = 0; i < t.childCount; )
		{
			Transform child = t.GetChild(i);
			child.parent = null;
			GameObject.Destroy(child.gameObject);
		}

		if (standin != null)
		{
			standin.SetActive(true);
		}
		if (errorStandin != null)
		{
			errorStandin.SetActive(false);
		}
		
		BroadcastMessage(kOnPrefabCleared, SendMessageOptions.DontRequireReceiver);
	}

	protected override void ProcessAsset(GameObject asset, bool wasImmediate)
	{
		// We need to mark as ready here,
		// could be called before delegated to another script
		isReady = true;

		if (this == null)
			return;

		if (standin != null)
		{
			standin.SetActive(false);
		}

		// A null asset counts as a failed load; isReady is already true, so waiters still finish,
		// and the error standin is shown.
		if(asset == null)
		{
			Log.Warning("Asset load errored. Where is the standin?");
			if (errorStandin != null)
			{
				errorStandin.SetActive(true);
			}
			return;
		}
		GameObject go = Instantiate(asset) as GameObject;
		Transform t = go.transform;

		transform.MakeChild(t);
		if (resetTransformOnLoad)
		{
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
		}
		
		BroadcastMessage(kOnPrefabInstantiated, SendMessageOptions.DontRequireReceiver);
	}

	#endregion
}
