using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;

using Thrift.Protocol;

/// <summary>
/// The warehouse: the files that the game downloads besides its build (asset bundles, the bundle
/// dependency tree, folder lists, movies), one set per version. Version v lives at
/// AppConfig.warehouseServer + string.Format(VersionFormat, AppConfig.specName, v) + "/": each
/// file under its warehouse name, and the version's index, the names of the files it holds one a
/// line, under the spec's name. SetVersion reads the index and makes the version active; every
/// object then gets OnWarehouseVersionChanged. Files are downloaded once into the persistent data
/// folder and then read from there.
/// </summary>
public class WarehouseManager : Singleton<WarehouseManager>
{
	/// <summary>
	/// Which builds download bundles; see AppConfig.warehouseMode.
	/// </summary>
	public enum Mode
	{
		EditorOnly,
		ResourceCache,
		Always,
	}

	public enum FileExistsState
	{
		NotReady,
		Missing,
		Exists,
	}

	/// <summary>
	/// How a version is named on the server: {0} is the spec, {1} the version number.
	/// </summary>
	public static string VersionFormat = "{1}";

	public event Action<string> AssetBundleDownloadStarted = delegate { };
	public event Action<string, bool, long> AssetBundleDownloadEnded = delegate { };

	private int activeVersion;
	private HashSet<string> index;
	private Dictionary<string, Promise<string>> paths = new Dictionary<string, Promise<string>>();

	private static string VersionUrl(int version)
	{
		return AppConfig.warehouseServer + string.Format(VersionFormat, AppConfig.specName, version) + "/";
	}

	/// <summary>
	/// 0 until a version has been set.
	/// </summary>
	public int GetActiveVersion()
	{
		return activeVersion;
	}

	public Future<int> SetVersion(int version)
	{
		Promise<int> ret = new Promise<int>();
		StartCoroutine(LoadIndex(version, ret));
		return ret;
	}

	private IEnumerator LoadIndex(int version, Promise<int> ret)
	{
		WWW download = new WWW(VersionUrl(version) + Uri.EscapeDataString(AppConfig.specName));
		yield return download;
		if (download.error != null)
		{
			ret.Fail("Warehouse version {0} is not available: {1}", version, download.error);
			yield break;
		}

		index = new HashSet<string>(download.text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
		activeVersion = version;
		paths.Clear();
		Log.Debug("Warehouse version {0}: {1} files", version, index.Count);

		foreach (GameObject go in FindObjectsOfType<GameObject>())
		{
			go.SendMessage("OnWarehouseVersionChanged", SendMessageOptions.DontRequireReceiver);
		}
		ret.Succeed(version);
	}

	public FileExistsState StateForFile(string name)
	{
		if (index == null)
		{
			return FileExistsState.NotReady;
		}
		return index.Contains(name) ? FileExistsState.Exists : FileExistsState.Missing;
	}

	/// <summary>
	/// The local path of the file of the active version, once it has been downloaded.
	/// </summary>
	public Future<string> PathForFile(string name)
	{
		Promise<string> ret;
		if (paths.TryGetValue(name, out ret) && !ret.isError)
		{
			return ret;
		}
		ret = new Promise<string>();
		if (activeVersion == 0)
		{
			return ret.Fail("{0}: no warehouse version is set", name);
		}
		paths[name] = ret;

		string path = Path.Combine(Application.persistentDataPath, "warehouse", activeVersion.ToString(), name);
		if (File.Exists(path))
		{
			return ret.Succeed(path);
		}
		StartCoroutine(Download(VersionUrl(activeVersion) + Uri.EscapeDataString(name), name, path, ret));
		return ret;
	}

	private IEnumerator Download(string url, string name, string path, Promise<string> ret)
	{
		if (AppConfig.logWarehouseDownloads)
		{
			Log.Debug("Warehouse download {0}", url);
		}
		Stopwatch clock = Stopwatch.StartNew();
		AssetBundleDownloadStarted(name);
		WWW download = new WWW(url);
		yield return download;
		if (download.error != null)
		{
			AssetBundleDownloadEnded(name, false, clock.ElapsedMilliseconds);
			ret.Fail("{0}: download failed: {1}", name, download.error);
			yield break;
		}
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path, download.bytes);
		AssetBundleDownloadEnded(name, true, clock.ElapsedMilliseconds);
		ret.Succeed(path);
	}

	/// <summary>
	/// The file of the active version, read as the Thrift struct T.
	/// </summary>
	public Future<T> ObjectForFile<T>(string name) where T : TBase, new()
	{
		Promise<T> ret = new Promise<T>();
		PathForFile(name).SetDoneProc((Future<string> path) => {
			if (path.isError)
			{
				ret.Fail(path);
				return;
			}
			T value;
			string error = ThriftUtility.Load(File.ReadAllBytes(path.value), name, out value);
			if (error != null)
			{
				ret.Fail(error);
			}
			else
			{
				ret.Succeed(value);
			}
		});
		return ret;
	}
}
