using System;
using System.Collections.Generic;
using UnityEngine;

public class Gestalt : Singleton<Gestalt> {
	#region OS statics

	/// <summary>
	/// Values are bit flags, so osType can hold several at once.
	/// </summary>
	public enum OSType
	{
		Android				= 1,
		iPhone				= 2,
		DesktopPhoneEmulator= 4,
	}
	
	/// <summary>
	/// Until Awake runs, both Android and iPhone are set, so IsAndroid and IsIPhone both return
	/// true.
	/// </summary>
	static public OSType osType = OSType.Android | OSType.iPhone;
	
	static public bool IsAndroid
	{
		get { return 0 != (osType & OSType.Android);}
	}
	
	static public bool IsIPhone
	{
		get { return 0 != (osType & OSType.iPhone);}
	}
	
	static public bool IsEmulator
	{
		get { return 0 != (osType & OSType.DesktopPhoneEmulator);}
	}
	
	#endregion
	
	#region platform statics
	
	static public string persistentDataPath; //value of UnityEngine.Application.persistentDataPath
	static public string streamingAssetsPath; //value of UnityEngine.Application.streamingAssetsPath
	static public Platform platform; //NOTE: we don't use an auto-property here since this isn't threadsafe, and there won't be any non-threadsafety issues since we only set once.

	public enum Platform
	{
		/// <summary>
		/// Current is resolved through GuessCurrentPlatform wherever it appears in a list.
		/// </summary>
		Current					= 0,
		iOS						= 1,
		Droid					= 2,
		DesktopEmulator			= 3,
	} //NOTE: this corresponds directly to the numbers on the server side.
	
	// Dump each platform into a silly array for ease of enumeration.
	static public Platform[] curPlatform = new Platform[1];
	public static Platform[] allPlatforms
	{
		get
		{
			return RationalizePlatformList((Platform[]) System.Enum.GetValues(typeof(Platform)));
		}
	}

	static public Platform GuessCurrentPlatform()
	{
		// Returns Droid regardless of the platform read in Awake.
		return Platform.Droid;
	}

	static public Platform[] RationalizePlatformList(Platform[] src)
	{
		int target = Array.FindIndex<Platform>(src, delegate (Platform item) 
		                                       {return item == Platform.Current;});
		// With no Current entry, the caller's array comes back untouched, duplicates included.
		if(target < 0)
		{
			return src;
		}

		//convert current platform
		Dictionary<Platform, int> platCheck = new Dictionary<Platform, int>();
		foreach(Platform plat in src)
		{
			// Example: {Current, iOS, Droid} maps Current to Droid, leaving the keys Droid and
			// iOS.
			Platform p = plat;
			if(p == Platform.Current)
			{
				p = Gestalt.GuessCurrentPlatform();
			}
			platCheck[p] = 1; //skip duplicate platform entries
		}

		//copy back settings.
		//NOTE that this builds a shorter array holding only the unique entries
		src = new Platform[platCheck.Count];
		platCheck.Keys.CopyTo(src, 0);

		//sort the result so that the current platform is always first
		Platform myPlatform = GuessCurrentPlatform();
		// The array is sorted in place, and Array.Sort is not stable, so the order of the other
		// entries may change.
		System.Array.Sort<Platform>(src, delegate(Platform x, Platform y) 
		                            {
			if (x == y)
			{
				return 0;
			}
			if (x == myPlatform)
			{
				return -1;
			}
			if (y == myPlatform)
			{
				return 1;
			}
			return 0;
		});

		return src;
	}

	static public Platform GuessCurrentPlatform(Platform p)
	{
		if(p == Platform.Current)
		{
			 return Gestalt.GuessCurrentPlatform();
		}
		return p;//specified
	}
	
	#endregion

	/// <summary>
	/// Application paths are read once here, on the main thread, and cached in statics for code
	/// that cannot call Unity's API.
	/// </summary>
	protected virtual void Awake() {
		persistentDataPath = UnityEngine.Application.persistentDataPath;
		streamingAssetsPath = UnityEngine.Application.streamingAssetsPath;

		ReadCurrentPlatform();
	}

	void ReadCurrentPlatform() {
		switch (Application.platform) {
		case RuntimePlatform.Android:
			osType = OSType.Android;
			platform = Platform.Droid;
			break;
		case RuntimePlatform.IPhonePlayer:
			osType = OSType.iPhone;
			platform = Platform.iOS;
			break;
		case RuntimePlatform.WindowsEditor:
		case RuntimePlatform.WindowsPlayer:
		case RuntimePlatform.OSXEditor:
		case RuntimePlatform.OSXPlayer:
		case RuntimePlatform.LinuxPlayer:
			osType = OSType.DesktopPhoneEmulator;
			platform = Platform.DesktopEmulator;
			break;
		// Unlisted platforms keep the current osType and platform.
		default:
			//this is not defined
			Log.Error("StartupManager.ReadCurrentPlatform: unknown platform: "+Application.platform);
			break;
		}
	}
}
