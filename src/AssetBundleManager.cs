/*
 * Keeps reference-counted asset bundles, fetched through the WarehouseManager, for AssetIds. The
 * first AddReference starts Load. Load waits for the dependency tree, references the feature's
 * shared bundle and any listed dependencies, waits for the file path and for those dependencies,
 * and then creates the bundle. Callers poll GetBundle until it reports a bundle or an error, and
 * pair each AddReference with a ReleaseReference. Entries whose count reaches zero stay cached
 * until OnLowMemory unloads them. GetFolder caches decoded folder listings, and low memory also
 * clears that cache.
 */
#define ASSERT
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public struct AssetId
{
	static public readonly string kMasterResourceName = "<master>";

	string _fullpath;
	public string fullPath {
		get {
			return _fullpath;
		}
		set {
			// The path is lowercased here, so equality, hashing and warehouse names ignore case.
			_fullpath = value.ToLower();
		}
	}
	public StartupManager.Feature feature;

	public static AssetId MakeIdForSharedFeature(StartupManager.Feature feature)
	{
		return new AssetId() { feature = feature, fullPath = string.Format("feature#{0}", feature) };
	}

	public bool isValid { get { return !string.IsNullOrEmpty(fullPath); } }

	public string warehouseName { get {
		// For example, "Art/Hero.prefab" is stored as "art/hero.prefab" and becomes
		// "artxhero-prefab".
		return fullPath.Replace("/","X").Replace(".","-").ToLower();
	} }

	public static string MakeWarehouseName(string path)
	{
		return path.Replace("/","X").Replace(".","-").ToLower();
	}

	public override string ToString()
	{
		return fullPath + "-" + feature;
	}

	public string resourceName { get {
		// Every id names the same asset inside its bundle, whatever its path.
		return kMasterResourceName;
	} }

	public override bool Equals(object obj)
	{
		return obj is AssetId && this == (AssetId)obj;
	}
	
	public override int GetHashCode()
	{
		return fullPath.GetHashCode() ^ feature.GetHashCode();
	}
	
	/// <summary>
	/// A bare string gives the default feature.
	/// </summary>
	public static implicit operator AssetId(string path)
	{
		return new AssetId() { fullPath = path };
	}
	
	/// <summary>
	/// Both the path and the feature must match.
	/// </summary>
	public static bool operator ==(AssetId x, AssetId y)
	{
		return x.fullPath == y.fullPath && x.feature == y.feature;
	}
	
	public static bool operator !=(AssetId x, AssetId y)
	{
		return !(x == y);
	}
}


public class AssetBundleManager : Singleton<AssetBundleManager> {

	public enum BundleExistsState
	{
		NotReady,
		Missing,
		Exists,
	}

	private class Entry
	{
		public AssetId id;
		public AssetBundle bundle;
		public int refCount;
		public string error;
		public bool isLoading;
	}

	/// <summary>
	/// Entries are indexed by warehouseName, which converts back to an AssetId with the default
	/// feature. Ids that differ only in feature therefore share one entry.
	/// </summary>
	private Dictionary<AssetId, Entry> activeBundles = new Dictionary<AssetId, Entry>(10);
	private Galdeza.AssetBundles.DependencyTree dependencies;
	private WarehouseManager warehouse;

	public static readonly string kDependencyName = "dependency#list";

	/// <summary>
	/// FindDependancies returns these arrays directly. The single global entry is the CoreGame
	/// shared bundle.
	/// </summary>
	static AssetId[] emptyIdList = new AssetId[0];
	static AssetId[] globalIdList = new AssetId[] {
		AssetId.MakeIdForSharedFeature(StartupManager.Feature.CoreGame),
	};

	private Dictionary<string, Galdeza.AssetBundles.Folder> folderCache = new Dictionary<string, Galdeza.AssetBundles.Folder>();

	private void Awake()
	{
		warehouse = Singleton<WarehouseManager>.Instance;
	}

	private void OnWarehouseVersionChanged()
	{
		// Setting the tree to null makes new Load coroutines wait until the replacement arrives.
		// On failure an empty tree is installed, so loads continue with only the shared-feature
		// dependency.
		dependencies = null;
		Singleton<WarehouseManager>.Instance.ObjectForFile<Galdeza.AssetBundles.DependencyTree>(kDependencyName).SetDoneProc((Future<Galdeza.AssetBundles.DependencyTree> promise) => {
			if (promise.isError) {
				Log.Error("Could not load Asset Bundle dependancy tree! Bundles will most likely fail.");
				this.dependencies = new Galdeza.AssetBundles.DependencyTree() { Tree=new Dictionary<string, List<string>>() };
			} else {
				this.dependencies = promise.value;
			}
			Log.Debug("Asset Bundle dependency tree has been updated.");
		});
	}

	private IEnumerator Load(AssetId id)
	{
		// The entry is registered before the first yield, with a count of 1 and the loading flag
		// set. Further AddReference calls therefore increment it instead of starting a second
		// load, and OnLowMemory skips it.
		Entry entry = new Entry() { id = id, refCount = 1, isLoading = true };
		activeBundles[id.warehouseName] = entry;

		BridaFen.Assert.NotNull(warehouse);
		// The path request is issued before the waits, so it runs alongside them.
		var path = warehouse.PathForFile(id.warehouseName);

		while (this.dependencies==null) {
			yield return 0;
		}
		
		AssetId[] dependencies = FindDependancies(id);
		foreach (var subId in dependencies) {
			int subRefCount;
			// Each dependency gains a reference, which starts its own Load if it is not yet known.
			InternalAddReference(subId, out subRefCount);
		}

		while (!path.isDone) {
			yield return 0;
		}

		// On a path error the entry keeps its error and no bundle, and GetBundle then reports it
		// as finished.
		if (path.isError) {
			entry.error = path.error.ToString();
			entry.isLoading = false;
			yield break;
		}

		foreach (var subId in dependencies) {
			Entry e;
			if (!activeBundles.TryGetValue(subId.warehouseName, out e)) {
				Log.Error("How could {0} not have an entry for dependency reference {1}", id, subId);
			} else {
				// This waits until each dependency ends in either a bundle or an error. A failed
				// dependency does not stop this bundle from being created.
				while (e.error==null && e.bundle==null) {
					yield return 0;
				}
			}
		}

		entry.bundle = AssetBundle.CreateFromFile(path.value);
		if (entry.bundle == null) {
			entry.error = "Unity rejected bundle content.";
		}
		entry.isLoading = false;
	}

	private AssetId[] FindDependancies(AssetId id)
	{
		// The CoreGame shared bundle has no dependencies. Any other feature's shared bundle
		// depends only on CoreGame. Every other id depends on its feature's shared bundle plus its
		// tree entries, which take the same feature.
		if (id == globalIdList[0]) {
			return emptyIdList;
		}
		
		AssetId global = AssetId.MakeIdForSharedFeature(id.feature);
		if (global == id) {
			return globalIdList;
		}
		
		List<AssetId> ret = new List<AssetId>(1);
		ret.Add(global);

		if (dependencies!=null) {
			BridaFen.Assert.NotNull(dependencies.Tree);
		}
		
		List<string> deps;
		if (dependencies!=null && dependencies.Tree.TryGetValue(id.warehouseName, out deps)) {
			foreach (var dep in deps) {
				ret.Add(new AssetId() { 
					feature = id.feature,
					fullPath = dep,
				});
			}
		}
		
		return ret.ToArray();
	}

	private void InternalAddReference(AssetId path, out int referenceCount)
	{
		BridaFen.Assert.True(path.isValid);
		Entry entry;
		if (activeBundles.TryGetValue(path.warehouseName, out entry)) {
			entry.refCount++;
			referenceCount = entry.refCount;
			// Reaching 1 here means the count had fallen to 0 while the entry stayed cached.
			// Unless the optimized mode is on, its dependencies are referenced again to mirror the
			// release at zero.
			if (entry.refCount==1 && !AppConfig.optimizeAssetManager) {
				int x;
				foreach (var dep in FindDependancies(path)) {
					InternalAddReference(dep, out x);
				}
			}
		} else {
			this.StartCoroutine(Load(path));
			referenceCount = 1;
		}
	}

	private void InternalReleaseReference(AssetId path, bool flagErrors, out int referenceCount)
	{
		BridaFen.Assert.True(path.isValid);
		Entry entry;
		if (!activeBundles.TryGetValue(path.warehouseName, out entry)) {
			if (flagErrors) {
				Log.Error("ReleaseReference called for bundle " + path + " that has not been registered?");
			}
			// The reported count is the value before the decrement, or -1 when the path is
			// unknown.
			referenceCount = -1;
			return;
		}
		referenceCount = entry.refCount;
		if (entry.refCount<=0 && flagErrors) {
			Log.Error("ReleaseReference called for bundle " + path + " that has already been released? " + entry.refCount);
		}
		entry.refCount--;
		// The entry is not removed at zero. It stays cached until OnLowMemory. Only in the
		// non-optimized mode does release cascade to dependencies.
		if (entry.refCount==0 && !AppConfig.optimizeAssetManager) {
			int x;
			foreach (var dep in FindDependancies(path)) {
				InternalReleaseReference(dep, AppConfig.logAssetBundleReferences, out x);
			}
		}
	}
	
	private IEnumerator InternalPreloadBundle (AssetId assetPath)
	{
		// The reference is held only while polling. After release the loaded entry sits at count 0
		// until low memory.
		AddReference(assetPath);
		AssetBundle assetBundle;
		string error;
		while (!GetBundle(assetPath, out assetBundle, out error)) {
			yield return 0;
		}
		if (assetBundle == null || !string.IsNullOrEmpty(error)) {
			Log.Error("Failed to get asset bundle {0}. {1}", assetPath, error);
		}
		ReleaseReference(assetPath);
	}

	private void OnLowMemory()
	{
		folderCache.Clear();

		bool makeSureTheyReload = false;
		makeSureTheyReload = true;

		var clearedBundles = new List<AssetId>();
		var loadedBundles = new List<AssetId>();
		int reportedLoadedCount = 0;
		// In optimized mode, dumping a bundle decrements its dependencies, which may then reach
		// zero in a later pass. The loop runs at most 20 passes and stops on the first pass that
		// clears nothing.
		for (int i=0; i<20; i++) {
			clearedBundles.Clear();
			foreach (var entry in activeBundles) {
				
				Entry activeInfo = entry.Value;
				var it = activeInfo.bundle;
				if (activeInfo.refCount>0 || activeInfo.isLoading) continue;
				activeInfo.bundle = null;
				if (it!=null) {
					// Passing true also unloads objects already loaded from the bundle.
					it.Unload(makeSureTheyReload);
				}
				clearedBundles.Add(entry.Key);
				if (AppConfig.optimizeAssetManager) {
					foreach (var dep in FindDependancies(activeInfo.id)) {
						if (!activeBundles.TryGetValue(dep.warehouseName, out activeInfo)) continue;
						activeInfo.refCount--;
					}
				}
			
			}
			
			// Removal happens after enumeration because a Dictionary cannot change while it is
			// being enumerated.
			foreach (var id in clearedBundles) {
				activeBundles.Remove(id);
			}
			
			reportedLoadedCount += clearedBundles.Count;
			if (AppConfig.logAssetBundleReferences) loadedBundles.AddRange(clearedBundles);
			
			if (clearedBundles.Count <= 0) break;
		}
		Log.Debug<AssetBundleManager>("OnLowMemory dumped {0} bundles. \n{1}", reportedLoadedCount, string.Join(", ",loadedBundles.ConvertAll<string>(it=>it.ToString()).ToArray()));

	}

	#region public interface to helper class BundleManager
	public void AddReference(AssetId path)
	{
		int refCount;
		InternalAddReference(path, out refCount);
		if (AppConfig.logAssetBundleReferences) Log.Debug("AddReference {0} ({1})", path.fullPath, refCount);
	}

	public void ReleaseReference(AssetId path)
	{
		int refCount;
		InternalReleaseReference(path, true, out refCount);
		if (AppConfig.logAssetBundleReferences) Log.Debug("ReleaseReference {0} ({1})", path.fullPath, refCount);
	}

	public int CountReferences(AssetId path)
	{
		Entry entry;
		if (!activeBundles.TryGetValue(path.warehouseName, out entry)) {
			return 0;
		} else {
			return entry.refCount;
		}
	}

	public bool GetBundle(AssetId path, out AssetBundle bundle, out string error)
	{
		Entry entry;
		if (!activeBundles.TryGetValue(path.warehouseName, out entry)) {
			bundle = null;
			error = "Bundle not registered?!?";
			BridaFen.Assert.True(false, "GetBundle called for bundle " + path + " that has not been registered?");
			// Returning true ends callers' polling loops, reporting the registration problem
			// through the error string.
			return true;
		}
		bundle = entry.bundle;
		error = entry.error;
		// True means loading has finished, either with a bundle or with an error.
		bool ret = bundle!=null || error!=null;
		if (ret) {
			BridaFen.Assert.True(entry.refCount > 0, "GetBundle called for bundle "+path+" that has bad refcount "+entry.refCount);
		}
		return ret;
	}

	public IEnumerator PreloadBundle (AssetId assetPath)
	{
		yield return StartCoroutine(InternalPreloadBundle(assetPath));
	}

	public BundleExistsState StateForBundle(AssetId path)
	{
		switch (Singleton<WarehouseManager>.Instance.StateForFile(path.warehouseName)) {
		case WarehouseManager.FileExistsState.Exists:
			return BundleExistsState.Exists;
		case WarehouseManager.FileExistsState.Missing:
			return BundleExistsState.Missing;
		default:
			return BundleExistsState.NotReady;
		}
	}

	public Future<Galdeza.AssetBundles.Folder> GetFolder(string inFolder)
	{
		var ret = new Promise<Galdeza.AssetBundles.Folder>();
		// The cache key is the warehouse name of the path without a trailing slash. Only
		// successful lookups are cached.
		string folder = AssetId.MakeWarehouseName(inFolder.NoTrailingSlash());
		Galdeza.AssetBundles.Folder cache;
		if (folderCache.TryGetValue(folder, out cache)) {
			return ret.Succeed(cache);
		}
		Singleton<WarehouseManager>.Instance.ObjectForFile<Galdeza.AssetBundles.Folder>(folder).SetDoneProc((Future<Galdeza.AssetBundles.Folder> result) => {
			if (result.isError) {
				ret.Fail<Galdeza.AssetBundles.Folder>(result);
			} else {
				folderCache[folder] = result.value;
				ret.Succeed(result.value);
			}
		});
		return ret;
	}
	#endregion
}
