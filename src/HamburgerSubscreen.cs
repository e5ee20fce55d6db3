using UnityEngine;

/// <summary>
/// The screens of the home screen's hamburger menu (quests, profile, settings, help, forums): each
/// is a subscreen whose nav entry also switches the home screen to its hamburger tab.
/// </summary>
public class HamburgerSubscreen<T> : MySubscreen<T> where T : MonoBehaviour
{
	public class NavEntry : MySubscreen<T>.BaseNavEntry
	{
		public override void Show(NavStack.Situation situation)
		{
			HamburgerSubscreen.lastUsedSubscreen = myScene;
			HomeController.ShowHamburgerTab(myScene);
			base.Show(situation);
		}
	}
}

/// <summary>
/// The hamburger menu's screens by scene: Alloc makes the nav entry of one, lastUsedSubscreen is
/// the one the menu opens on.
/// </summary>
public static class HamburgerSubscreen
{
	public static SceneRegistry.Scene lastUsedSubscreen;

	public static NavStack.Handler Alloc(SceneRegistry.Scene scene)
	{
		switch (scene)
		{
			case SceneRegistry.Scene.QuestsScene: return new HamburgerSubscreen<QuestsController>.NavEntry { myScene = scene };
			case SceneRegistry.Scene.ProfileManageScene: return new HamburgerSubscreen<ProfileManageController>.NavEntry { myScene = scene };
			case SceneRegistry.Scene.SettingsScene: return new HamburgerSubscreen<SettingsController>.NavEntry { myScene = scene };
			case SceneRegistry.Scene.HelpScene: return new HamburgerSubscreen<HelpController>.NavEntry { myScene = scene };
			case SceneRegistry.Scene.ForumsScene: return new HamburgerSubscreen<ForumsController>.NavEntry { myScene = scene };
		}
		Log.Error("HamburgerSubscreen.Alloc: {0} is not a hamburger subscreen", scene);
		return null;
	}

	public static bool IsAHamburgerSubscreen(NavStack.Handler handler)
	{
		return handler != null && handler.GetType().IsGenericType && handler.GetType().GetGenericTypeDefinition() == typeof(HamburgerSubscreen<>.NavEntry);
	}

	public static void DestroyAll()
	{
		DestroyIfLoaded(Subscreen<QuestsController>.Instance);
		DestroyIfLoaded(Subscreen<ProfileManageController>.Instance);
		DestroyIfLoaded(Subscreen<SettingsController>.Instance);
		DestroyIfLoaded(Subscreen<HelpController>.Instance);
		DestroyIfLoaded(Subscreen<ForumsController>.Instance);
	}

	static void DestroyIfLoaded(MonoBehaviour screen)
	{
		if (screen != null)
		{
			Object.Destroy(screen.gameObject);
		}
	}
}
