using TaltaDor;
using UnityEngine;

/// <summary>
/// The friends screen: one entry per friend, showing the friend's gamertag.
/// </summary>
public class FriendsController : MySubscreen<FriendsController>
{
	public class NavEntry : BaseNavEntry
	{
		public NavEntry()
		{
			myScene = SceneRegistry.Scene.FriendsScene;
		}
	}

	/// <summary>The first entry; the others are made from it.</summary>
	public GameObject friendTemplate;

	void OnReady()
	{
		HomeController.ShowSubscreenTitle(HomeController.SubscreenName.Friends);

		var friends = FriendsManager.Instance.friends;
		GameObject[] entries = friendTemplate.CreateOrInstantiateAsTemplate(friends.Count);
		for (int i = 0; i < entries.Length; ++i)
		{
			entries[i].GetComponentInChildren<UILabel>().text = friends[i].GamerTag;
		}
	}
}
