using UnityEngine;
using System.Collections.Generic;

public static class DependencyRegistry
{
	/// <summary>
	/// Finds something that fits the type T.  This will go through all the providing components in the game to see if they implement it therefore they fit it.
	/// </summary>
	/// <returns>The first component found that implemnts T, or null if none is found.</returns>
	/// <typeparam name="T">What you need.</typeparam>
	public static T Find<T>() where T : class
	{
		List<System.WeakReference> providers = Singleton<DependencyStore>.Instance.providers;

		// Walks newest first, so the most recently added match wins. Dead references are removed
		// on the way, which is why the loop runs backwards.
		for(int i = providers.Count - 1; i >= 0; i--)
		{
			System.WeakReference weakRef = providers[i];
			if(!weakRef.IsAlive)
			{
				providers.RemoveAt(i);
				continue;
			}
			
			T provider = weakRef.Target as T;
			if(provider != null)
			{
				return provider;
			}
		}
		return null;
	}

	public static void Add(object provider)
	{
		List<System.WeakReference> providers = Singleton<DependencyStore>.Instance.providers;

		//Check if we already registered this
		if(providers.FindIndex(it => it.Target == provider) != -1)
		{
			return;
		}

		providers.Add(new System.WeakReference(provider));
	}

	public static void Remove(object provider)
	{		
		Singleton<DependencyStore>.Instance.providers.RemoveAll(it => it.Target == provider);
	}

}

class DependencyStore : Singleton<DependencyStore> //We need a static singleton for this or it will reset
{
	/// <summary>
	/// Weak references let providers be collected without calling Remove.
	/// </summary>
	public List<System.WeakReference> providers = new List<System.WeakReference>();
}
