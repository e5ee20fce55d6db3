using UnityEngine;

/// <summary>
/// Quits the game: every quit button and quit prompt ends here.
/// </summary>
public static class QuitUtility
{
	public static void Quit()
	{
		Log.Info("Quitting the game");
		Application.Quit();
	}
}
