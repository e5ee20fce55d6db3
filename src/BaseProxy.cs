/*
 * A MonoBehaviour base that holds one bundle reference for an AssetId and loads the bundle's
 * master-named asset of type T, handing it to the subclass through ProcessAsset. ChangeAsset
 * releases the old reference and adds the new one, starting UpdateAsset if the object is active.
 * OnEnable restarts a load that has not finished, and OnDestroy releases the reference.
 * UpdateAsset polls GetBundle, abandons itself if the path has changed, and retries once before
 * reporting null.
 */
using UnityEngine;
using System.Collections;
using System;

public abstract class BaseProxy<T> : MonoBehaviour where T : class {
	public enum AllowAsync {
		Yes,
		Never,
		Always,
	}
	public AllowAsync allowAsync;
	public bool flagErrors = true;

	protected AssetId assetPath;
	protected bool loadCompleted;

	public void ChangeAsset(AssetId assetPath)
	{
		// Assigning the same id again keeps the current reference and the loaded asset.
		if (this.assetPath == assetPath) return;

		if (this.assetPath.isValid) {
			if (loadCompleted) {
				ClearAsset();
			}
			Singleton<AssetBundleManager>.Instance.ReleaseReference(this.assetPath);
		}

		this.assetPath = assetPath;
		loadCompleted = false;

		if (this.assetPath.isValid) {
			Singleton<AssetBundleManager>.Instance.AddReference(this.assetPath);
			if (gameObject.activeInHierarchy) {
				StartCoroutine(UpdateAsset(true, this.assetPath));
			}
		}
	}

	public void Clear()
	{
		ClearAsset();
		if (assetPath.isValid) {
			Singleton<AssetBundleManager>.Instance.ReleaseReference(assetPath);
		}
		// The empty string converts to an invalid AssetId.
		assetPath = string.Empty;
		loadCompleted = false;
	}
	
	protected abstract void ClearAsset();
	protected abstract void ProcessAsset(T asset, bool wasImmediate);

	protected virtual void OnDestroy()
	{
		if (assetPath.isValid) {
			Singleton<AssetBundleManager>.Instance.ReleaseReference(assetPath);
		}
	}

	protected virtual void OnEnable()
	{
		if (assetPath.isValid && !loadCompleted) {
			StartCoroutine(UpdateAsset(true, assetPath));
		}
	}

	private IEnumerator UpdateAsset(bool allowRetry, AssetId assetPath)
	{
		if (assetPath != this.assetPath) yield break;

		UnityEngine.Object it = null;
		bool wasImmediate = false;

		// The asset bundle may not be loaded yet, so loop here waiting for things to get loaded.
		string error = null;
		int attempts = 0;
		AssetBundle assetBundle = null;
		string assetName = assetPath.resourceName;
		var mgr = Singleton<AssetBundleManager>.Instance;
		// Unity's null check on this becomes true once the component is destroyed, which ends the
		// polling.
		while (this!=null) {
			if (assetPath != this.assetPath) yield break;
			++attempts;
			if (mgr.GetBundle(assetPath, out assetBundle, out error)) {
				break;
			}
			yield return 0;
		}
		if (this == null) {
			yield break;
		}

		// If the bundle is invalid, retry once before giving up.
		if (assetBundle==null || !string.IsNullOrEmpty(error)) {
			if (allowRetry) {
				StartCoroutine(UpdateAsset(false, assetPath));
			} else {
				if (flagErrors) {
					Log.Error("{0}: Failed to get asset bundle {1}. {2}", GetType().Name, assetPath, error);
				}
				// allowRetry is false on this branch, so wasImmediate is false.
				ProcessAsset(null, allowRetry);
			}
			yield break;
		}

		// If the bundle was already prefetched, do a synchronous load, otherwise do an async load.
		if (allowAsync==AllowAsync.Always || (allowAsync==AllowAsync.Yes && attempts>1)) {
			var req = assetBundle.LoadAsync(assetName, typeof(T));
			yield return req;
			it = req.asset;
		} else {
			it = assetBundle.Load(assetName, typeof(T));
			// Only a synchronous load on the first try counts as immediate.
			wasImmediate = (true) && allowRetry;
		}

		if (it == null) {
			if (allowRetry) {
				StartCoroutine(UpdateAsset(false, assetPath));
			} else {
				if (flagErrors) {
					Log.Error("{1}: {0} not found", assetPath, GetType().Name);
				}
				ProcessAsset(null, wasImmediate);
			}
			yield break;
		}

		if (assetPath != this.assetPath) yield break;

		T t = it as T;
		if (t == null) {
			if (flagErrors) {
				Log.Error("{0}: {1} exists but is not a {2}, it is a {3}", GetType().Name, assetPath, typeof(T).Name, it.GetType().Name);
			}
			ProcessAsset(null, wasImmediate);
			yield break;
		}

		ProcessAsset(t, wasImmediate);
		// This is set only on success, so after a failure, enabling the object again starts a new
		// load.
		loadCompleted = true;
	}

}
