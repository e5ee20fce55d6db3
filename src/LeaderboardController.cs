using TaltaDor.Division;

/// <summary>
/// The leaderboard screen: each time it shows, it asks for the player's standing through
/// PolledStatsManager and fills its row from the answer.
/// </summary>
public class LeaderboardController : MySubscreen<LeaderboardController>
{
	public class NavEntry : BaseNavEntry
	{
		public NavEntry()
		{
			myScene = SceneRegistry.Scene.LeaderboardScene;
		}
	}

	public LeaderboardRow row;

	void OnReady()
	{
		HomeController.ShowSubscreenTitle(HomeController.SubscreenName.Leaderboards);
		Singleton<PolledStatsManager>.Instance.AddUpdatedProc(ShowStanding);
		Singleton<PolledStatsManager>.Instance.StartRequest();
		ShowStanding();
	}

	void ShowStanding()
	{
		// PolledStatsManager keeps this proc after the screen is gone.
		if (this == null)
		{
			return;
		}

		LeaderboardPageEntry entry = Singleton<PolledStatsManager>.Instance.myLeaderboardPos;
		row.gameObject.SetActive(entry != null);
		if (entry != null)
		{
			row.SetEntry(entry, 0);
		}
	}
}
