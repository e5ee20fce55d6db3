using System;
using System.Collections.Generic;
using System.Linq;
using TaltaDor.Profile;
using UnityEngine;
using Xunit;

// The event screen and the reward gallery, through the screens' own code from the booted game,
// with the season's boost suits and rewards that the game server stand-in serves.
public partial class ScreenTests
{
	[Fact]
	public void TheEventScreenFromHomesTabMarksTheBoostSuitsByTheProfileLightsTheSquadsBonusFillsTheRewardsAndAnUnwornSuitLeadsToTheTeam()
	{
		SessionManager session = Boot();
		// A second guardian suit, as a spin may bring one, in the profile that the stand-in keeps;
		// the game asks for its profile again. The strings arrive beside the data model.
		ServerProfile(session).Characters["guardian"].Skins.Add("guardian2");
		session.SendLobbyMessage(new ProfileSubscriptionRequest());
		string text;
		Assert.True(EngineLoop.RunUntil(() => session.UserProfile.Characters["guardian"].Skins.Contains("guardian2")
			&& Singleton<TranslateManager>.Instance.TryGet("event_details_notEquiped_title", out text), 5f));
		HomeController home = HomeScene();
		home.gameObject.SetActive(true);
		EngineLoop.RunFrames(2);
		// The event tab (a UIButtonMessage in the scene) sends its message to Home.
		home.SendMessage("OnEventTab");
		Assert.IsType<EventDetailController.NavEntry>(NavStack.current);

		GameObject root = new GameObject("EventSubscreen");
		root.SetActive(false);
		EventDetailController screen = root.AddComponent<EventDetailController>();
		// Each portrait's icons sit on its button, named by its place, which sends OnErrorIcon. Four
		// portraits for the season's three boost suits.
		screen.characters = new List<EventDetailController.CharDisplay>();
		for (int i = 1; i <= 4; i++)
		{
			GameObject icons = Button(i.ToString(), screen, root, "OnErrorIcon");
			screen.characters.Add(new EventDetailController.CharDisplay
			{
				border = new GameObject("border"), inCollectionIcon = new GameObject("owned"), noneIcon = new GameObject("none"),
				character = Make<CharacterInfoDisplay>("portrait", screen),
			});
			screen.characters[i - 1].inCollectionIcon.transform.parent = screen.characters[i - 1].noneIcon.transform.parent = icons.transform;
		}
		// A bonus entry, its multiplier, for each count of boost suits in the squad.
		screen.bonusTransperancy = new Color(1, 1, 1, 0.5f);
		screen.bonusMultiplierEnteries = new List<UILabel>();
		for (int count = 0; count <= 3; count++)
		{
			screen.bonusMultiplierEnteries.Add(Make<UILabel>("bonus", screen));
		}
		screen.bonusEnteries = screen.bonusMultiplierEnteries.ConvertAll(it => it.gameObject);
		screen.rewardEntries = new List<RewardsEntry>();
		for (int i = 0; i < 2; i++)
		{
			RewardsEntry slot = Make<RewardsEntry>("reward", screen);
			slot.currencyIcon = Make<UISprite>("icon", slot).gameObject.AddComponent<UISpriteProxy>();
			slot.charDisplayForSuit = Make<CharacterInfoDisplay>("suit", slot);
			screen.rewardEntries.Add(slot);
		}
		root.SetActive(true);
		root.SendMessage("OnReady");

		// Worn in the squad, owned, not owned, and the spare portrait hidden; the bonus for one
		// boost suit in the squad is lit.
		Assert.Equal(new[] { "striker1", "guardian2", "scout2" }, screen.characters.Take(3).Select(it => it.character.suitId.Value));
		Assert.Equal(new[] { (true, false, false), (false, true, false), (false, false, true) },
			screen.characters.Take(3).Select(it => (it.border.activeSelf, it.inCollectionIcon.activeSelf, it.noneIcon.activeSelf)));
		Assert.False(screen.characters[3].character.gameObject.activeSelf);
		Assert.Equal(new[] { 1f, 0.5f, 0.5f }, screen.bonusMultiplierEnteries.Skip(1).Select(it => it.alpha));
		Assert.Equal("x2", screen.bonusMultiplierEnteries[1].text);
		// The top rank's rewards: the event prize suit, then ASC.
		Assert.Equal("scout2", screen.rewardEntries[0].charDisplayForSuit.suitId.Value);
		Assert.True(EngineLoop.RunUntil(() => screen.rewardEntries[1].currencyIcon.isReady, 5f));

		// The owned suit's error icon: a popup with the suit's icon, whose OK opens the team screen.
		screen.characters[1].noneIcon.transform.parent.SendMessage("OnClick");
		ImagePopupController.Model shown = Assert.IsType<ImagePopupController.Model>(PopupManager.CurrentPopupDM);
		Assert.Equal("NOT IN YOUR TEAM", shown.title);
		Assert.Equal("guardian2_icon", shown.img.spriteName);
		ImagePopupController popup = PopupView<ImagePopupController>(new GameObject("IconPopupScene"));
		popup.gameObject.SetActive(true);
		EngineLoop.RunFrames(3);
		popup.rightButton.SendMessage("OnClick");

		Assert.True(EngineLoop.RunUntil(() => NavStack.current is CharacterSelectController.NavEntry, 5f));
	}

	[Fact]
	public void TheRewardGalleryListsTheRewardsNearThePlayersPointsAndItsLeaderboardTabShownAgainStillListsItsRows()
	{
		SessionManager session = Boot();
		// The player's event points, as the stand-in keeps them and the polled stats bring them. The
		// strings arrive beside the data model.
		ServerProfile(session).EventPoints = 350;
		PolledStatsManager.Instance.StartRequest();
		string text;
		Assert.True(EngineLoop.RunUntil(() => PolledStatsManager.Instance.myLeaderboardPos?.Score == 350
			&& Singleton<TranslateManager>.Instance.TryGet("gallery_event_points", out text), 5f));
		GameObject root = new GameObject("GalleryScene");
		root.SetActive(false);
		GalleryController gallery = root.AddComponent<GalleryController>();
		EventRewardDataSource points = RewardTab<EventRewardDataSource>("event points", gallery);
		// The range buttons split the reward levels between them.
		points.rangeEntries = new List<EventRewardRangeEntry> { Make<EventRewardRangeEntry>("low", points), Make<EventRewardRangeEntry>("high", points) };
		points.rangeEntries.ForEach(it => it.gameObject.AddComponent<UIToggle>());
		LeaderboardRewardDataSource leaderboard = RewardTab<LeaderboardRewardDataSource>("leaderboard", gallery);
		leaderboard.scroller = leaderboard.GetComponent<RowPool>().scroller;
		leaderboard.tierButtons = new List<GameObject> { Make<UIToggle>("bronze", leaderboard).gameObject };
		gallery.eventPointsTab = points.gameObject;
		gallery.leaderBoardTab = leaderboard.gameObject;
		leaderboard.gameObject.SetActive(false);
		root.SetActive(true);
		root.SendMessage("OnReady");
		EngineLoop.RunFrames(2);

		// The rows in their order: a header per level, each level's first reward marked with its points.
		Func<Component, RewardsEntry[]> rows = tab => tab.GetComponentsInChildren<RewardsEntry>().OrderBy(it => it.transform.localPosition.x).ToArray();
		// The higher range, whose 300 level's rewards 350 points have claimed.
		Assert.True(points.rangeEntries[1].GetComponent<UIToggle>().value);
		Assert.Equal(new[] { "300 EP", "300", "", "600 EP", "600", "" }, rows(points).Select(it => it.eventPoints.text));
		Assert.Equal(new[] { true, true, false, false }, rows(points).Where(it => it.claimedReward != null).Select(it => it.claimedReward.enabled));

		root.SendMessage("OnLeaderBoardTab");
		EngineLoop.RunFrame();
		root.SendMessage("OnEventPointsTab");
		root.SendMessage("OnLeaderBoardTab");
		EngineLoop.RunFrame();

		// Three rank ranges of two rewards, the best first.
		string[] headers = { "Bronze: ranks 1 to 1", "Bronze: ranks 2 to 10", "Bronze: ranks 11 to 100" };
		Assert.Equal(headers, rows(leaderboard).Where(it => it.claimedReward == null).Select(it => it.eventPoints.text));
		Assert.Equal(9, rows(leaderboard).Length);
	}

	/// <summary>
	/// A gallery tab as the scene holds it: its rows' source and pool, on its scroller, with a header
	/// template and one template for the reward rows of every type.
	/// </summary>
	static T RewardTab<T>(string name, Component parent) where T : MonoBehaviour
	{
		T tab = Make<T>(name, parent);
		RowPool pool = tab.gameObject.AddComponent<RowPool>();
		pool.scroller = Scroller("scroller", tab);
		UIWidget header = Make<UIWidget>("header", pool.scroller.contents);
		header.gameObject.AddComponent<RewardsEntry>().eventPoints = Make<UILabel>("points", header);
		UIWidget reward = Make<UIWidget>("reward", pool.scroller.contents);
		RewardsEntry entry = reward.gameObject.AddComponent<RewardsEntry>();
		entry.eventPoints = Make<UILabel>("points", reward);
		entry.claimedReward = Make<UISprite>("claimed", reward);
		entry.currencyTitle = Make<UILabel>("title", reward);
		entry.currencyDesc = Make<UILabel>("description", reward);
		entry.currencyIcon = Make<UISprite>("icon", reward).gameObject.AddComponent<UISpriteProxy>();
		pool.templates = new[] { header, reward, reward, reward };
		return tab;
	}
}
