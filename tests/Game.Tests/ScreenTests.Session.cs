/*
 * Tests that drive the game's screens the way a running game would, against a booted session and
 * its server. Each test calls Boot first. It then builds a screen's GameObject tree by hand while
 * the tree is inactive and fills the fields the scene would set. Next it activates the tree, steps
 * frames with EngineLoop and pokes the screen with SendMessage, as NGUI buttons do. Results are
 * read from the client's profile (session.UserProfile), from the server's copy through
 * ServerProfile, or from the screen's widgets. Keeping roots inactive until wired means Awake,
 * OnEnable and Start only run once every field they read is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using TaltaDor.DataModel;
using TaltaDor.FriendsMatchmaking;
using TaltaDor.Gacha;
using TaltaDor.Lobby;
using TaltaDor.Profile;
using Thrift.Protocol;
using UnityEngine;
using Xunit;

// The screens' jobs that need the game booted: StartupManager in this process against the game
// server stand-in on free ports, the data model and profile that it serves. A message that a
// screen sends is seen in what the stand-in did with it (the player's profile there) or in its
// answer.
public partial class ScreenTests
{
	/// <summary>The player's profile as the game server stand-in keeps it.</summary>
	Profile ServerProfile(SessionManager session)
	{
		// The server lobby's copy of the profile, looked up by the session's local player id.
		// Tests read it to see what a screen's request did, and write to it to change what the
		// server will answer next.
		return game.server.lobby.ProfileOf(session.localPlayerId);
	}

	[Fact]
	public void PurchaseTrackerPassesAPurchaseTheBalanceCoversAndRefusesOneItDoesNot()
	{
		SessionManager session = Boot();
		// The current balance is used as the price. A cost equal to the balance must pass and one
		// unit more must be refused, so both sides of the boundary are checked (a balance of 40
		// passes at 40 and is refused at 41).
		int asc = session.UserProfile.GetCurrency((CurrencyId)DataModelConstants.Asc);

		bool bought = false;
		new PurchaseTracker(PurchaseEvent.UserChoseSmallBasicGachaOffer, (CurrencyId)DataModelConstants.Asc, asc)
			.ValidatePurchase(() => bought = true);
		Assert.True(bought);

		// Seeded with an event the tracker is not given, so the equality check below proves the
		// refusal callback overwrote it. short_ starts null, so a callback that never ran fails on
		// the dereference.
		PurchaseEvent refused = PurchaseEvent.UserChoseStoreTab;
		TaltaDor.DataModel.Currency short_ = null;
		new PurchaseTracker(PurchaseEvent.UserChoseLargeBasicGachaOffer, (CurrencyId)DataModelConstants.Asc, asc + 1)
			.ValidatePurchase(() => Assert.Fail("bought without the balance"), (e, c) => { refused = e; short_ = c; });
		Assert.Equal(PurchaseEvent.UserChoseLargeBasicGachaOffer, refused);
		Assert.Equal(DataModelConstants.Asc, short_.CurrencyId);
	}

	/// <summary>A CamScroller as the scenes hold one: on its own camera, with a contents child.</summary>
	static CamScroller Scroller(string name, Component parent)
	{
		// The camera is the scroller's own, made orthographic with size 1, and the contents
		// transform hangs under it. Several tests wait for this camera's enabled flag as the sign
		// that their screen has finished getting ready.
		Camera camera = Make<Camera>(name, parent);
		camera.isOrthoGraphic = true;
		camera.orthographicSize = 1;
		Transform contents = new GameObject("contents").transform;
		contents.parent = camera.transform;
		CamScroller scroller = camera.gameObject.AddComponent<CamScroller>();
		scroller.contents = contents;
		return scroller;
	}

	/// <summary>A button as the scenes hold one: a click sends functionName to the target.</summary>
	static GameObject Button(string name, Component parent, GameObject target, string functionName)
	{
		// A click here means sending "OnClick" to the returned GameObject. UIButtonMessage then
		// sends functionName to target, which is how these tests press scene buttons.
		UIButtonMessage button = Make<UIButtonMessage>(name, parent);
		button.target = target;
		button.functionName = functionName;
		return button.gameObject;
	}

	/// <summary>A standard popup's view, built inactive under the popup that PopupManager shows.</summary>
	static T PopupView<T>(GameObject root) where T : StandardPopupController
	{
		// Deactivated before the component is added, so the controller's Awake and Start wait
		// until the caller activates the root with every field below already set.
		root.SetActive(false);
		T popup = root.AddComponent<T>();
		popup.title = Make<UILabel>("title", popup);
		popup.message = Make<UILabel>("message", popup);
		// Both buttons message the popup's own root, so OnLeftButton and OnRightButton reach the
		// controller added above.
		popup.leftButton = Button("left", popup, root, "OnLeftButton");
		popup.leftLabel = Make<UILabel>("label", popup.leftButton.transform);
		popup.rightButton = Button("right", popup, root, "OnRightButton");
		popup.rightLabel = Make<UILabel>("label", popup.rightButton.transform);
		popup.frameRoot = Make<UIWidget>("frame", popup).transform;
		popup.overlay = Make<UISprite>("overlay", popup);
		return popup;
	}

	[Fact]
	public void AStandardPopupShowsItsModelAndItsButtonsCloseItAndCallTheirCallbacks()
	{
		string pressed = null;
		// The model is shown before any view exists. The view, activated afterwards, picks up the
		// current model from PopupManager, and the three frames give it time to fill its labels.
		PopupManager.Show(StandardPopupDataModel.Full("Quit?", "Leave the game now?", "Stay", () => pressed = "left", "Leave", () => pressed = "right"));
		StandardPopupController popup = PopupView<StandardPopupController>(new GameObject("StandardPopupScene"));
		popup.gameObject.SetActive(true);
		EngineLoop.RunFrames(3);
		Assert.Equal("Leave the game now?", popup.message.text);
		Assert.Equal("Stay", popup.leftLabel.text);

		// Pressing the right button must run the right callback and also close the popup, which
		// empties PopupManager's current model.
		popup.rightButton.SendMessage("OnClick");

		Assert.Equal("right", pressed);
		Assert.Null(PopupManager.CurrentPopupDM);
	}

	[Fact]
	public void RateUsPromptsOnceWhenThePlanetsChosenReachTheDataModelsTrigger()
	{
		SessionManager session = Boot();
		// The trigger count comes from the data model. The loop runs one play past it so the
		// prompt is seen on exactly the trigger play and not again. With a trigger of 3, plays 1
		// and 2 show nothing, play 3 shows RateUs, and play 4 shows nothing.
		int trigger = session.DataModel.GetIntSetting(Model.Setting.rateUsTriggerCount);
		NavStack.RequestPush(new ChoosePlanetController.NavEntry());
		ChoosePlanetController planets = PlanetScreen();
		planets.gameObject.SetActive(true);
		PartyMatchMakingController party = null;

		// A play: a planet chosen and its party left; the planet screen, shown again, asks once the
		// plays reach the trigger.
		for (int play = 1; play <= trigger + 1; play++)
		{
			// The scroller's camera turning on marks the planet list as built. The first
			// ReferenceKey under its contents is the first planet's row.
			Assert.True(EngineLoop.RunUntil(() => planets.rows.scroller.camera.enabled, 5f));
			planets.rows.scroller.contents.GetComponentInChildren<ReferenceKey>().SendMessage("OnClick");
			Assert.True(EngineLoop.RunUntil(() => NavStack.current is PartyMatchMakingController.NavEntry, 5f));
			// The party screen is built only on the first play and reused afterwards, with one
			// slot for the lone player.
			party = party ?? PartyScreen(1);
			// Popping is only requested once the party holds its one member and the nav stack
			// allows a pop, so the pop cannot race the party join.
			Assert.True(EngineLoop.RunUntil(() => PartyMatchMakingManager.Instance.memberCount == 1 && NavStack.IsPopValid(), 5f));
			NavStack.RequestPop();
			Assert.True(EngineLoop.RunUntil(() => planets.gameObject.activeSelf, 5f));

			Assert.Equal(play == trigger, PopupManager.CurrentPopupDM is RateUsController.MyModel);
			// Any popup is hidden so the next play starts with none current; otherwise the next
			// play's check would see this play's prompt.
			if (PopupManager.CurrentPopupDM != null)
			{
				PopupManager.Hide(PopupManager.CurrentPopupDM);
			}
		}
	}

	[Fact]
	public void ASettingsVolumeSliderSetsTheAudioManagersVolumeAndItsPlayerPref()
	{
		Boot();
		GameObject root = new GameObject("SettingsScene");
		root.SetActive(false);
		SettingsController settings = root.AddComponent<SettingsController>();
		// Built as the scene holds it. The sliders' onChange lists are wired to the controller's
		// handlers by hand, as the scene's inspector would do.
		settings.scroller = Scroller("scroller", settings);
		settings.soundVolume = Make<UISlider>("sound", settings);
		settings.musicVolume = Make<UISlider>("music", settings);
		settings.languageLabel = Make<UILabel>("language", settings);
		settings.releaseVersion = Make<UILabel>("version", settings);
		EventDelegate.Add(settings.soundVolume.onChange, settings.OnSoundChange);
		EventDelegate.Add(settings.musicVolume.onChange, settings.OnMusicChange);
		root.SetActive(true);
		// Sent after activation, with no nav entry argument.
		root.SendMessage("OnReady");

		// Setting the slider's value raises onChange at once, so the checks below need no frames.
		// The volume must land in AudioManager, in PlayerPrefs under AudioManager's key, and in
		// NGUITools.
		settings.soundVolume.value = 0.25f;

		Assert.Equal(0.25f, AudioManager.Instance.soundVolume);
		Assert.Equal(0.25f, PlayerPrefs.GetFloat(AudioManager.Instance.soundPrefKey));
		Assert.Equal(0.25f, NGUITools.soundVolume);
	}

	[Fact]
	public void TheDebugPanelsCurrencyCreditAndResetAccountChoicesSendTheDebugModulesRequests()
	{
		SessionManager session = Boot();
		int iso8 = session.UserProfile.GetCurrency((CurrencyId)DataModelConstants.Iso8);
		// The debug menu is switched on before its scene is built.
		DebugBaseController.ShowDebugMenu();

		GameObject root = new GameObject("DebugScene");
		root.SetActive(false);
		DebugController debug = root.AddComponent<DebugController>();
		UIGrid list = Make<UIGrid>("list", debug);
		// The row template: a ReferenceKey whose click sends OnEntrySelected to the debug root,
		// with a title label and a subtitle label. The debug controller fills its list from copies
		// of it.
		debug.template = Make<ReferenceKey>("template", list).gameObject;
		UIButtonMessage click = debug.template.AddComponent<UIButtonMessage>();
		click.target = root;
		click.functionName = "OnEntrySelected";
		Make<UILabel>("1. title", debug.template.transform);
		Make<UILabel>("2. subtitle", debug.template.transform);
		debug.scroller = Make<CamScrollerUtils>("scroller", debug);
		debug.scroller.contents = list.transform;
		debug.scroller.scrollerBounds = Make<UIWidget>("bounds", debug);
		debug.scroller.scrollerCam = Make<Camera>("camera", debug);
		debug.statusLine = Make<UILabel>("status", debug);
		root.SetActive(true);
		// One frame lets the controller fill the list from the template.
		EngineLoop.RunFrame();

		// Finds the row whose label shows the given text and returns that label's parent, the row
		// itself. If no label matches, Array.Find gives null and the test fails with a null
		// dereference.
		Func<string, GameObject> row = text => Array.Find(list.GetComponentsInChildren<UILabel>(), it => it.text == text).transform.parent.gameObject;
		row("iso8 replenish").SendMessage("OnClick");

		// The status line is set as soon as the entry is chosen. The balance then has to rise by
		// 100 on the client once the answer arrives, and on the server too.
		Assert.Equal("Sending ISO replenish request", debug.statusLine.text);
		Assert.True(EngineLoop.RunUntil(() => session.UserProfile.GetCurrency((CurrencyId)DataModelConstants.Iso8) == iso8 + 100, 5f));
		Assert.Equal(iso8 + 100, ServerProfile(session).Currencies[DataModelConstants.Iso8].Value);

		// The profile that the next start reads is a new player's.
		row("Reset Account").SendMessage("OnClick");
		// Waits until the server's ISO-8 balance is back to the value read at the start of the
		// test.
		Assert.True(EngineLoop.RunUntil(() => ServerProfile(session).Currencies[DataModelConstants.Iso8].Value == iso8, 5f));
	}

	[Fact]
	public void AGamertagChangeSendsGamerTagSetRequestAndShowsTheAnswer()
	{
		SessionManager session = Boot();
		GameObject root = new GameObject("ProfileManageScene");
		root.SetActive(false);
		ProfileManageController profile = root.AddComponent<ProfileManageController>();
		profile.scroller = Scroller("scroller", profile);
		// The icon is a UISpriteProxy placed on a UISprite's GameObject.
		profile.playerIcon = Make<UISprite>("icon", profile).gameObject.AddComponent<UISpriteProxy>();
		profile.gamertag = Make<UILabel>("gamertag", profile);
		// The tag editor: its own label, input, error label, OK button (sending OnSaveTag to the
		// root) and a toggle that shows whether the typed tag is valid.
		ProfileManageController.EditTag edit = new ProfileManageController.EditTag();
		edit.gamertag = Make<UILabel>("editing", profile);
		edit.inputField = Make<UIInput>("input", edit.gamertag);
		edit.errorLabel = Make<UILabel>("error", edit.gamertag);
		edit.okController = Make<ButtonController>("ok", edit.gamertag);
		edit.okController.target = root;
		edit.okController.functionName = "OnSaveTag";
		edit.validDisplay = Make<UIToggle>("valid", edit.gamertag);
		profile.editTagController = edit;
		root.SetActive(true);
		root.SendMessage("OnReady");
		// The scroller camera switching on marks the screen as ready after OnReady.
		Assert.True(EngineLoop.RunUntil(() => profile.scroller.camera.enabled, 5f));

		root.SendMessage("OnEditGamertag");
		edit.inputField.value = "Zb";
		// A two-character tag is turned down locally and at once, with no frames and no request,
		// so the error label is already set when it is read.
		Assert.Equal("At least 3 characters.", edit.errorLabel.text);
		edit.inputField.value = "Zed42";
		// The server's check of the typed tag enables the OK button.
		Assert.True(EngineLoop.RunUntil(() => edit.validDisplay.value, 5f));
		// OK is pressed only after the server has judged the tag valid.
		edit.okController.gameObject.SendMessage("OnClick");

		Assert.True(EngineLoop.RunUntil(() => profile.gamertag.text == "Zed42", 5f));
		Assert.Equal("Zed42", ServerProfile(session).GamerTag);
		// After saving, the screen's label and the server's profile both show the new tag and the
		// editor is hidden. The client profile follows once the update arrives.
		Assert.False(edit.gamertag.gameObject.activeSelf);
		Assert.True(EngineLoop.RunUntil(() => session.UserProfile.GamerTag == "Zed42", 5f));
	}

	[Fact]
	public void TheLoginBonusGridFollowsTheResponseAndClosingItClaimsTheBonus()
	{
		SessionManager session = Boot();
		int iso8 = session.UserProfile.GetCurrency((CurrencyId)DataModelConstants.Iso8);
		// CheckForBonus gives a Future and, when a bonus is due, shows the bonus popup's model.
		// The view is built only after that model is current.
		Future<bool> check = LoginBonusController.CheckForBonus();
		Assert.True(EngineLoop.RunUntil(() => PopupManager.CurrentPopupDM is LoginBonusController.Model, 5f));

		GameObject root = new GameObject("LoginBonus");
		LoginBonusController bonus = PopupView<LoginBonusController>(root);
		UIGrid grid = Make<UIGrid>("grid", Make<UIWidget>("frame", bonus));
		// The day template: a number label, three state groups (future, current, passed), an icon
		// and three icon tints. The controller copies it once per day into the grid.
		LoginBonusItem item = Make<LoginBonusItem>("day", grid);
		Make<UILabel>("number", item);
		item.futureGroup = new GameObject("future");
		item.currentGroup = new GameObject("current");
		item.passedGroup = new GameObject("passed");
		foreach (GameObject group in new[] { item.futureGroup, item.currentGroup, item.passedGroup })
		{
			group.transform.parent = item.transform;
		}
		item.icon = Make<UISprite>("icon", item).gameObject.AddComponent<UISpriteProxy>();
		item.tweakIcon = new[] { Color.gray, Color.white, Color.black };
		bonus.template = item.gameObject;
		root.SetActive(true);
		// Two frames let the controller lay out the grid from the model.
		EngineLoop.RunFrames(2);

		// The first login: day 1 is today's bonus, the others are still to come.
		LoginBonusItem[] days = grid.GetComponentsInChildren<LoginBonusItem>();
		// One item for each daily bonus in the data model. Day numbers start at 1, so the second
		// item reads "2".
		Assert.Equal(session.DataModel.DailyLoginBonuses.Count, days.Length);
		Assert.True(days[0].currentGroup.activeSelf);
		Assert.True(days[1].futureGroup.activeSelf);
		Assert.Equal("2", days[1].GetComponentInChildren<UILabel>().text);

		// The right button closes the popup, which claims the bonus.
		bonus.rightButton.SendMessage("OnClick");

		// The Future is already done right after the click, with no frames stepped. The 100 ISO-8
		// reward must then reach the client profile and the server profile.
		Assert.True(check.isDone);
		Assert.True(EngineLoop.RunUntil(() => session.UserProfile.GetCurrency((CurrencyId)DataModelConstants.Iso8) == iso8 + 100, 5f));
		Assert.Equal(iso8 + 100, ServerProfile(session).Currencies[DataModelConstants.Iso8].Value);
	}

	[Fact]
	public void AReachedAchievementCountsAsClaimableAndItsGrantedClaimUpdatesTheClientsProfile()
	{
		SessionManager session = Boot();
		// Both server and client get one win. SetProfile pushes the client copy so that
		// AchievementManager recounts, and exactly one achievement becomes claimable.
		ServerProfile(session).TrackedStats["wins"] = 1;
		Profile profile = session.UserProfile;
		profile.TrackedStats["wins"] = 1;
		// A stat that no achievement tracks leaves the profile update to go on.
		profile.TrackedStats["unlisted"] = 1;
		session.SetProfile(profile);
		Assert.Equal(1, AchievementManager.Instance.GetTotalClaimables());
		AchievementInfo card = Make<AchievementInfo>("card");
		card.title = Make<UILabel>("title", card);
		card.description = Make<UILabel>("description", card);
		card.inProgressState = Make<UIProgressBar>("progress", card).gameObject;
		card.completedState = Make<CurrencyCostDisplay>("claim", card).gameObject;
		card.claimedState = new GameObject("claimed");
		card.rankIcons = Make<AchievementRankIcon>("rank", card);
		card.rankIcons.rankOne = card.rankIcons.rankTwo = card.rankIcons.rankThree = new GameObject("rank icon");
		// The card tracks the "wins" stat; Refresh draws its state from the profile.
		card.SetTrackedStatId("wins");
		card.Refresh();

		bool? granted = null;
		// Records each claim's success flag. Null means no answer has come back yet, which the
		// waits below rely on.
		AchievementManager.Instance.ClaimResponse += (group, rank, success) => granted = success;
		// A claim that the server refuses lifts the card's block.
		ServerProfile(session).TrackedStats["wins"] = 0;
		// With the server's stat set back to 0, the claim is refused. The handler sees false and
		// UI input is no longer blocked.
		card.ClaimButtonTap();
		Assert.True(EngineLoop.RunUntil(() => granted != null, 5f));
		Assert.False(granted);
		Assert.False(UICamera.IsBlockingInput());
		// Restored to 1 so the next claim can be granted. granted is cleared so the wait below
		// sees only the new answer.
		ServerProfile(session).TrackedStats["wins"] = 1;
		granted = null;
		card.ClaimButtonTap();
		// One claim at a time: a second tap is turned away and blocks nothing more.
		card.ClaimButtonTap();

		Assert.True(EngineLoop.RunUntil(() => granted != null, 5f));
		Assert.True(granted);
		Assert.False(UICamera.IsBlockingInput());
		// The server records the claimed achievement in its progress list.
		Assert.Contains("first_wins", ServerProfile(session).AchievementProgress);
		// The client's profile has the claim and its reward at once.
		Assert.True(EngineLoop.RunUntil(() => session.UserProfile.AchievementProgress.Contains("first_wins"), 5f));
		// Matching ASC balances show that the claim's reward reached the client profile, not only
		// the server's.
		Assert.Equal(ServerProfile(session).GetCurrency((CurrencyId)DataModelConstants.Asc), session.UserProfile.GetCurrency((CurrencyId)DataModelConstants.Asc));
		Assert.Equal(0, AchievementManager.Instance.GetTotalClaimables());
		// With the claim made there is nothing left to claim, and the card shows its claimed
		// state.
		Assert.True(card.claimedState.activeSelf);
	}

	[Fact]
	public void TheLeaderboardFillsItsRowFromTheLeaderboardResponse()
	{
		SessionManager session = Boot();
		// 250 event points on the server profile. The leaderboard row must show this player with
		// that score.
		ServerProfile(session).EventPoints = 250;
		GameObject root = new GameObject("LeaderboardScene");
		root.SetActive(false);
		LeaderboardController leaderboard = root.AddComponent<LeaderboardController>();
		leaderboard.row = Make<LeaderboardRow>("row", leaderboard);
		leaderboard.row.rankLabel = Make<UILabel>("rank", leaderboard.row);
		leaderboard.row.nameLabel = Make<UILabel>("name", leaderboard.row);
		leaderboard.row.pointsLabel = Make<UILabel>("points", leaderboard.row);
		root.SetActive(true);

		// Pushed with the screen already active; the row is filled from the server's answer.
		NavStack.RequestPush(new LeaderboardController.NavEntry());

		Assert.True(EngineLoop.RunUntil(() => leaderboard.row.pointsLabel.text == "250", 5f));
		Assert.Equal("#1", leaderboard.row.rankLabel.text);
		// The name is the server-side gamertag, or the player id as text when the gamertag is
		// null.
		Assert.Equal(ServerProfile(session).GamerTag ?? session.localPlayerId.ToString(), leaderboard.row.nameLabel.text);
	}

	[Fact]
	public void TheSiteScreenShowsItsPageInTheWebViewAndHidingItRestoresTheFrameRate()
	{
		Boot();
		// The frame rate read before the site screen exists, which hiding it must restore.
		int normal = Application.targetFrameRate;
		GameObject root = new GameObject("SiteScene");
		root.SetActive(false);
		SiteController site = root.AddComponent<SiteController>();
		site.title = Make<UILabel>("title", site);
		site.web = Make<WebView_NGUI>("web", site);
		// As the screen's nav entry shows it: made active and told OnReady, before the view's Start.
		root.SetActive(true);
		// The nav entry carries a site code and a default address.
		root.SendMessage("OnReady", new SiteController.NavEntry { siteCode = "site_faq", defaultAddress = "https://example.com/faq" });
		EngineLoop.RunFrame();

		// After one frame the web view is visible.
		Assert.True(site.web.WebView.visibility);
		// Deactivating the root must put targetFrameRate back to the value read at the start.
		root.SetActive(false);
		Assert.Equal(normal, Application.targetFrameRate);
	}

	[Fact]
	public void HomesBadgesFollowTheNotificationsAndClaimableAchievementsAndATabPushesItsScreen()
	{
		SessionManager session = Boot();
		HomeController home = HomeScene();
		GameObject root = home.gameObject;
		root.SetActive(true);
		// Two frames let Home count notifications and claimable achievements.
		EngineLoop.RunFrames(2);
		// A new player's inbox holds the welcome gift.
		Assert.True(home.haveRewardsIndicator.activeSelf);
		// The welcome gift counts as one claimable reward, and with no wins no achievement badge
		// is shown.
		Assert.Equal("1", home.claimableRewards.text);
		Assert.False(home.haveAchievementIndicator.activeSelf);

		Profile profile = session.UserProfile;
		profile.Notifications["reward1"] = new Notification { From = "system", Reward = new Reward { RewardType = RewardType.Currency, RewardId = DataModelConstants.Iso8, RewardValue = 10 } };
		profile.TrackedStats["wins"] = 1;
		// One more notification and one win, pushed through SetProfile, raise the badges to 2 and
		// 1. They are checked without stepping a frame.
		session.SetProfile(profile);

		Assert.Equal("2", home.claimableRewards.text);
		Assert.True(home.haveAchievementIndicator.activeSelf);
		Assert.Equal("1", home.claimableAchievement.text);

		// The team tab (a UIButtonMessage in the scene) sends its message to Home.
		root.SendMessage("OnTeamTab");

		// The tab pushes the character select entry and hides Home's own tab content.
		Assert.IsType<CharacterSelectController.NavEntry>(NavStack.current);
		Assert.False(home.shiftingContent.activeSelf);
	}

	[Fact]
	public void AnInviteFromASecondPlayerReachesHomesCardWhoseJoinOpensThePartyScreenWithBothMembers()
	{
		SessionManager session = Boot();
		// The card stays inactive until an invite arrives.
		PartyInviteInfoDisplay card = InviteCard();
		Assert.False(card.gameObject.activeSelf);

		long leader = session.localPlayerId + 1;
		// Disposing the socket at the end of the block closes the second player's lobby
		// connection.
		using (SecondPlayerInvites(session))
		{
			Assert.True(EngineLoop.RunUntil(() => card.gameObject.activeSelf, 5f));
			Assert.Equal("Rocky", card.missionTitle.text);

			// The card's join button.
			card.JoinPartyTap();

			Assert.True(EngineLoop.RunUntil(() => NavStack.current is PartyMatchMakingController.NavEntry, 5f));
			Assert.False(card.gameObject.activeSelf);
			// Two slots, one for the leader and one for this player. The wait for slot 1 ensures
			// both have arrived before their order is checked.
			PartyMatchMakingController party = PartyScreen(2);
			Assert.True(EngineLoop.RunUntil(() => party.slots[1].playerId != 0, 5f));
			// The leader is in the first slot and this player in the second.
			Assert.Equal(new[] { leader, session.localPlayerId }, Array.ConvertAll(party.slots, it => it.playerId));
		}
	}

	[Fact]
	public void AnAcceptOfAnInviteWhoseLeaderHasLeftEndsBackOffThePartyScreen()
	{
		SessionManager session = Boot();
		PartyInviteInfoDisplay card = InviteCard();

		// The leader leaves its party at once.
		using (SecondPlayerInvites(session, new LeaveParty("rocky", session.localPlayerId + 1)))
		{
			Assert.True(EngineLoop.RunUntil(() => card.gameObject.activeSelf, 5f));

			card.JoinPartyTap();
			// The party entry is pushed at once on tapping, before the server answers.
			Assert.True(NavStack.current is PartyMatchMakingController.NavEntry);
			// The party scene's level loads after the refusal has arrived.
			Assert.True(EngineLoop.RunUntil(() => string.IsNullOrEmpty(PartyMatchMakingManager.Instance.missionId), 5f));
			PartyScreen(2);

			// The failed join ends with Home back on top of the nav stack.
			Assert.True(EngineLoop.RunUntil(() => NavStack.current is HomeController.NavEntry, 5f));
		}
	}

	/// <summary>Home's invite card, on Home shown.</summary>
	static PartyInviteInfoDisplay InviteCard()
	{
		HomeController home = HomeScene();
		// The card is set on Home before activation, so Home can drive it from the start. Two
		// frames then let Home run its first updates.
		PartyInviteInfoDisplay card = home.partyInviteCard = Make<PartyInviteInfoDisplay>("invite", home);
		card.missionTitle = Make<UILabel>("planet", card);
		home.gameObject.SetActive(true);
		EngineLoop.RunFrames(2);
		return card;
	}

	/// <summary>
	/// A second player, on its own lobby connection, leads a party on its first planet, invites
	/// this one, and then sends what follows.
	/// </summary>
	Socket SecondPlayerInvites(SessionManager session, params TBase[] then)
	{
		long leader = session.localPlayerId + 1;
		// A plain TCP connection to the server's lobby port on loopback, apart from the session's
		// own. The caller owns the socket and must dispose it.
		Socket lobby = new Socket(SocketType.Stream, ProtocolType.Tcp);
		lobby.Connect(IPAddress.Loopback, game.server.lobbyPort);
		// Used only to encode and send the messages below. Over one TCP stream the server receives
		// them in the order sent: join, create party, invite, then the extras.
		MessageFactory factory = new GameObject().AddComponent<MessageFactory>();
		factory.Send(lobby, new JoinLobbyRequest(leader, StoreType.Google, "token"));
		factory.Send(lobby, new CreateParty("rocky"));
		// The leader id is the local id plus one, so the two players differ.
		factory.Send(lobby, new Invite { PlanetId = "rocky", LeaderId = leader, PlayerId = session.localPlayerId });
		foreach (TBase message in then)
		{
			factory.Send(lobby, message);
		}
		return lobby;
	}

	/// <summary>Home's scene, inactive: its tab, navigation, title, badges and adverts.</summary>
	static HomeController HomeScene()
	{
		GameObject root = new GameObject("HomeScene");
		root.SetActive(false);
		HomeController home = root.AddComponent<HomeController>();
		home.shiftingContent = Make<UIWidget>("home tab", home).gameObject;
		home.globalNav = Make<UIWidget>("global nav", home).gameObject;
		home.hamburgerNav = Make<UIWidget>("hamburger nav", home).gameObject;
		home.currencyHud = Make<UIWidget>("currencies", home).gameObject;
		home.subscreenTitle = Make<UIWidget>("title", home).gameObject;
		home.subscreenTitleLabel = Make<UILabel>("label", home.subscreenTitle.transform);
		home.haveRewardsIndicator = Make<UIWidget>("rewards badge", home).gameObject;
		home.claimableRewards = Make<UILabel>("count", home.haveRewardsIndicator.transform);
		home.haveAchievementIndicator = Make<UIWidget>("achievements badge", home).gameObject;
		home.claimableAchievement = Make<UILabel>("count", home.haveAchievementIndicator.transform);
		// Empty tab and hamburger arrays, so Home has no tab buttons to wire.
		home.tabButtons = new HomeController.TabButton[0];
		home.hamburgerButtons = new HomeController.HamburgerButton[0];
		home.advertScroller = Scroller("adverts", home);
		home.advertTemplate = new GameObject("advert");
		// The advert template sits under the advert scroller's contents.
		home.advertTemplate.transform.parent = home.advertScroller.contents;
		home.advertPane = Make<UIWidget>("advert pane", home);
		return home;
	}

	[Fact]
	public void ChoosingASquadMemberSendsSetSquadRequestWithTheChoice()
	{
		SessionManager session = Boot();
		GameObject root = new GameObject("CharacterSelect");
		root.SetActive(false);
		CharacterSelectController select = root.AddComponent<CharacterSelectController>();
		select.chooseTeam = Make<ChooseTeamController>("team", select);
		select.chooseTeam.target = root;
		select.chooseTeam.functionName = "OnTeamChosen";
		select.chooseTeam.template = Make<UIWidget>("slots", select.chooseTeam).gameObject;
		// The team slot is keyed "0". Its button sends OnChooseTeam to the team tab, which answers
		// the root through OnTeamChosen.
		ReferenceKey firstSlot = Make<ReferenceKey>("slot", select.chooseTeam.template.transform);
		firstSlot.key = "0";
		GameObject slotButton = Button("button", firstSlot, select.chooseTeam.gameObject, "OnChooseTeam");
		// The member tab: it lists the heroes once its scroller has a size, and answers with the
		// choice through target.functionName.
		select.chooseMember = Make<ChooseMemberController>("member", select);
		select.chooseMember.target = root;
		select.chooseMember.functionName = "OnSaveMember";
		select.chooseMember.template = Make<UISprite>("hero", select.chooseMember).gameObject;
		select.chooseMember.scroller = Scroller("heroes", select.chooseMember);
		// The member tab's scroller starts inactive.
		select.chooseMember.scroller.gameObject.SetActive(false);
		select.chooseMember.charInfo = Make<CharacterInfoDisplay>("info", select.chooseMember);
		select.chooseSkin = Make<ChooseSuitController>("suit", select);
		select.chooseSkill = Make<ChooseSkillController>("skills", select);
		// All four tabs start hidden; a slot click is what opens the member tab.
		foreach (MonoBehaviour tab in new MonoBehaviour[] { select.chooseTeam, select.chooseMember, select.chooseSkin, select.chooseSkill })
		{
			tab.gameObject.SetActive(false);
		}
		root.SetActive(true);
		EngineLoop.RunFrame();

		// Clicking slot 0 must open the member tab before the choice is sent.
		slotButton.SendMessage("OnClick");
		Assert.True(select.chooseMember.gameObject.activeSelf);
		// The member tab's answer, sent directly: slot 0 gets the hero "scout".
		root.SendMessage("OnSaveMember", new ChooseMemberController.Result { target = 0, choice = (CharacterId)"scout" });

		// The squad was striker, guardian, scout: the chosen hero takes the slot and they swap.
		Assert.True(EngineLoop.RunUntil(() => ServerProfile(session).Squad[0] == "scout", 5f));
		// The old slot-0 hero moves into the slot that scout left, so the two swap: striker,
		// guardian, scout becomes scout, guardian, striker.
		Assert.Equal(new[] { "scout", "guardian", "striker" }, ServerProfile(session).Squad);
	}

	[Fact]
	public void APartyMadeOnAPlanetOfThePlanetScreenIsMatchedIntoItsMissionOnTheLeadersStart()
	{
		SessionManager session = Boot();
		// Battle energy before the mission, which playing must lower by one.
		int energy = session.UserProfile.GetBattleEnergy();
		ChoosePlanetController planets = PlanetScreen();
		planets.gameObject.SetActive(true);
		// A data model update while the screen's Start still waits.
		EngineLoop.RunFrame();
		planets.SendMessage("DBUpdated", session.DataModel);

		Assert.True(EngineLoop.RunUntil(() => planets.rows.scroller.camera.enabled, 5f));
		ReferenceKey[] listed = planets.rows.scroller.contents.GetComponentsInChildren<ReferenceKey>();
		// The rows' keys list the planets in order, and the first row, rocky, is clicked.
		Assert.Equal(new[] { "rocky", "frozen" }, Array.ConvertAll(listed, it => it.key));
		listed[0].SendMessage("OnClick");
		Assert.True(EngineLoop.RunUntil(() => NavStack.current is PartyMatchMakingController.NavEntry, 5f));

		PartyMatchMakingController party = PartyScreen(1);
		// The party's status puts its leader in the first slot.
		Assert.True(EngineLoop.RunUntil(() => party.slots[0].playerId == session.localPlayerId, 5f));
		party.PlayNowTap();

		// Play Now must get a game token for rocky's mission and load the core game level.
		Assert.True(EngineLoop.RunUntil(() => session.CurrGameTokenResponse != null && Application.loadedLevelName == "CoreGameScene", 5f));
		Assert.Equal("rocky_mission1", session.CurrGameTokenResponse.MissionId);
		// The planet's battle energy is taken.
		Assert.True(EngineLoop.RunUntil(() => session.UserProfile.GetBattleEnergy() == energy - 1, 5f));
	}

	/// <summary>The planet screen, inactive: its pane and its rows of planets.</summary>
	static ChoosePlanetController PlanetScreen()
	{
		GameObject root = new GameObject("PlanetSelect");
		root.SetActive(false);
		ChoosePlanetController planets = root.AddComponent<ChoosePlanetController>();
		// The pane sits three levels under the screen: screen, frame, pane.
		planets.pane = Make<UIWidget>("pane", Make<UIWidget>("frame", Make<UIWidget>("screen", planets)));
		planets.rows = Make<RowPool>("rows", planets);
		planets.rows.scroller = Scroller("scroller", planets.rows);
		// An open planet's row shows the planet and is its button; a locked placeholder is bare.
		UIWidget open = Make<UIWidget>("planet", planets.rows.scroller.contents);
		open.gameObject.AddComponent<PlanetInfoDisplay>();
		open.gameObject.AddComponent<ButtonController>();
		UIWidget locked = Make<UIWidget>("locked", planets.rows.scroller.contents);
		// The pool's templates are drawn from the two rows built above.
		planets.rows.templates = new[] { open, open, locked, locked };
		return planets;
	}

	/// <summary>The party screen, pushed, with its slots and play button, as it gets ready.</summary>
	static PartyMatchMakingController PartyScreen(int slots)
	{
		GameObject screen = new GameObject("PartyMatchMakingScene");
		screen.SetActive(false);
		PartyMatchMakingController party = screen.AddComponent<PartyMatchMakingController>();
		// One slot object per requested slot, each with a details object.
		party.slots = new PartyMatchMakingSlot[slots];
		for (int i = 0; i < slots; i++)
		{
			party.slots[i] = Make<PartyMatchMakingSlot>("slot", party);
			party.slots[i].playerDetails = new GameObject("details");
		}
		party.playNowButton = Make<UIWidget>("play now", party).gameObject;
		screen.SetActive(true);
		// OnReady is sent right after activation with no nav entry argument. The caller must
		// already have the party entry pushed.
		screen.SendMessage("OnReady");
		return party;
	}

	[Fact]
	public void ARealMoneyOfferGoesToTheBankAndAnUnpaidPurchaseGivesNothing()
	{
		SessionManager session = Boot();
		CurrencyStoreDisplay offer = Make<CurrencyStoreDisplay>("offer");
		offer.costLabel = Make<UILabel>("cost", offer);
		offer.yieldNameLabel = Make<UILabel>("name", offer);
		// A real-money bundle: its display price is shown as the cost, and its value is the ASC it
		// would give.
		LCD.Bank.VCBundle bundle = new LCD.Bank.VCBundle { sku = "asc_100", priceCode = "usd", displayPrice = "$0.99", price = 0.99, value = 100 };
		Future<PurchaseTracker> bought = offer.SetOffer(bundle, session.UserProfile, null);
		Assert.Equal("$0.99", offer.costLabel.text);
		// Cleared after SetOffer, so only events reported by the purchase attempt are searched
		// below.
		LCD.LCDSDK.reportedEvents.Clear();

		// The offer's buy button.
		offer.gameObject.SendMessage("OnPurchase");

		Func<LCD.LCDSDK.ReportedEvent> answer = () => LCD.LCDSDK.reportedEvents.Find(it => it.eventId == "ASCPURCHASEOPPACT");
		Assert.True(EngineLoop.RunUntil(() => answer() != null, 5f));
		// The purchase attempt is reported with a result of "cancel". The offer's Future never
		// completes and no confirm event is reported, so nothing is granted.
		Assert.Equal("cancel", (string)LitJson.JsonMapper.ToObject(answer().payload)["result"]);
		Assert.False(bought.isDone);
		Assert.Null(LCD.LCDSDK.reportedEvents.Find(it => it.eventId == "ASCPURCHASECONFIRM"));
	}

	/// <summary>A reveal page's content as the reveal scene holds it: its two sides on a panel.</summary>
	static T RevealPage<T>(string name, Component panel) where T : RevealSubcontroller
	{
		T page = Make<T>(name, panel);
		// Each side has a background, a flat widget and an overlay, which the reveal content is
		// placed on.
		page.left = new RevealSubcontroller.Side { background = Make<UIWidget>("background", page), flat = Make<UIWidget>("left", page), overlay = Make<UIWidget>("overlay", page) };
		page.right = new RevealSubcontroller.Side { background = Make<UIWidget>("background", page), flat = Make<UIWidget>("right", page), overlay = Make<UIWidget>("overlay", page) };
		page.flipStartingItems = new GameObject[0];
		page.flipEndedItems = new GameObject[0];
		return page;
	}

	/// <summary>The reveal scene, inactive, with a page template for currency rewards.</summary>
	static GachaRevealController RevealScene(out RevealCurrency currency)
	{
		// The pages' texts come from the strings, which arrive beside the data model.
		string text;
		// Waits until the translated strings have loaded, which is shown by this key being found;
		// the text itself is not used.
		Assert.True(EngineLoop.RunUntil(() => Singleton<TranslateManager>.Instance.TryGet("gacha_result_iso8_currency_description", out text), 5f));
		GameObject root = new GameObject("GachaRevealScene");
		root.SetActive(false);
		GachaRevealController reveal = root.AddComponent<GachaRevealController>();
		reveal.leftPage = Make<UIWidget>("left page", reveal);
		reveal.rightPage = Make<UIWidget>("right page", reveal);
		currency = RevealPage<RevealCurrency>("currency", Make<UIPanel>("panel", reveal));
		currency.description = Make<UILabel>("description", currency.left.flat);
		currency.icon = Make<UISprite>("icon", currency.right.flat).gameObject.AddComponent<UISpriteProxy>();
		// Only currency rewards have a page template here.
		reveal.templates = new[] { new GachaRevealController.Display { type = RewardType.Currency, template = currency } };
		reveal.pages = new GachaRevealController.Page[3];
		for (int i = 0; i < reveal.pages.Length; ++i)
		{
			// Three turnable pages, each an Animation with a 0.5-second "turn" clip and a renderer
			// with two materials.
			Animation turn = Make<Animation>("page" + i, reveal);
			turn.clip = new AnimationClip { name = "turn", length = 0.5f };
			turn.gameObject.AddComponent<MeshRenderer>().materials = new[] { new Material((Shader)null), new Material((Shader)null) };
			reveal.pages[i] = new GachaRevealController.Page { turnPage = turn };
		}
		reveal.firstPageAnims = new ParticleSystem[0];
		reveal.firstPageChunks = new GameObject[0];
		// Shown once a page has turned.
		reveal.confirmButton = Button("confirm", reveal, root, "OnContinue");
		reveal.confirmButton.SetActive(false);
		reveal.renderCamera = Make<Camera>("render camera", reveal);
		reveal.directionalLight = Make<Light>("light", reveal);
		// autoContinue is 0, so the test presses confirm itself to move on.
		reveal.autoContinue = 0;
		return reveal;
	}

	[Fact]
	public void TheGachaRevealBuildsAPagePerRewardOfAGachaRewards()
	{
		Boot();
		RevealCurrency currency;
		GachaRevealController reveal = RevealScene(out currency);
		reveal.gameObject.SetActive(true);
		EngineLoop.RunFrame();

		GachaRewards rewards = new GachaRewards(true, new List<Reward>
		{
			new Reward { RewardType = RewardType.Currency, RewardId = DataModelConstants.Iso8, RewardValue = 100 },
			new Reward { RewardType = RewardType.Suit, RewardId = "scout2", RewardValue = 1 },
			new Reward { RewardType = RewardType.Currency, RewardId = DataModelConstants.Iso8, RewardValue = 50 },
		});
		bool done = false;
		// The reveal runs as a coroutine on the controller. Run sets done only once the reveal has
		// finished.
		reveal.StartCoroutine(Run(reveal.ShowGachaResponse(rewards), () => done = true));

		// The suit has no page template here, so only the two currency pages show.
		Assert.True(EngineLoop.RunUntil(() => reveal.confirmButton.activeSelf, 5f));
		Assert.Equal("100 ISO-8", currency.description.text);
		reveal.confirmButton.SendMessage("OnClick");
		Assert.True(EngineLoop.RunUntil(() => !reveal.confirmButton.activeSelf, 5f));
		Assert.True(EngineLoop.RunUntil(() => reveal.confirmButton.activeSelf, 5f));
		Assert.Equal("50 ISO-8", currency.description.text);
		reveal.confirmButton.SendMessage("OnClick");
		Assert.True(EngineLoop.RunUntil(() => done, 5f));
		// After the last page the directional light is off.
		Assert.False(reveal.directionalLight.enabled);
	}

	/// <summary>
	/// Steps the wrapped enumerator one step at a time and passes on each yielded value, so Unity
	/// waits on it as usual. then runs only after the routine ends normally; if MoveNext throws,
	/// then is never called.
	/// </summary>
	static System.Collections.IEnumerator Run(System.Collections.IEnumerator routine, Action then)
	{
		while (routine.MoveNext())
		{
			yield return routine.Current;
		}
		then();
	}

	[Fact]
	public void ACinemaSequenceStepsThroughItsActionsOnceItsRequirementHoldsAndRecordsTheSection()
	{
		Boot();
		CinemaManager cinema = CinemaManager.Instance;
		// The loaded step prefabs get their actions added in the test. Step one starts the welcome
		// section and then waits one second; step two ends the section.
		GameObject stepOne = (GameObject)Resources.Load("Tutorial/welcome 1");
		CinemaSetSectionStatus start = stepOne.AddComponent<CinemaSetSectionStatus>();
		start.sectionId = "section_welcome";
		start.newStatus = CinemaSetSectionStatus.SectionStatus.Start;
		stepOne.AddComponent<CinemaWaitForTime>().secondsToWait = 1;
		GameObject stepTwo = (GameObject)Resources.Load("Tutorial/welcome 2");
		CinemaSetSectionStatus end = stepTwo.AddComponent<CinemaSetSectionStatus>();
		end.sectionId = "section_welcome";
		end.newStatus = CinemaSetSectionStatus.SectionStatus.End;

		GameObject root = new GameObject("welcome");
		root.SetActive(false);
		CinemaSequencer sequencer = root.AddComponent<CinemaSequencer>();
		sequencer.sequenceId = "welcome";
		sequencer.stepPrefabs = new[] { stepOne.AddComponent<CinemaSequenceStep>(), stepTwo.AddComponent<CinemaSequenceStep>() };
		CinemaSceneFocusRequirement focus = Make<CinemaSceneFocusRequirement>("focus", sequencer);
		// The focus requirement starts disabled and holds the sequence back until it is enabled.
		focus.enabled = false;
		// In a group beside a sequence with no steps, which must not hold it back.
		GameObject tutorial = new GameObject("tutorial");
		tutorial.SetActive(false);
		root.transform.parent = tutorial.transform;
		CinemaSequencer empty = Make<CinemaSequencer>("empty", tutorial.transform);
		empty.sequenceId = "empty";
		empty.stepPrefabs = new CinemaSequenceStep[0];
		CinemaSequencerGroup group = tutorial.AddComponent<CinemaSequencerGroup>();
		// root is activated first, but as a child of the inactive group it only comes alive
		// together with the group.
		root.SetActive(true);
		tutorial.SetActive(true);
		EngineLoop.RunFrames(2);
		// The group is ready even though its other sequence has no steps, and nothing runs while
		// focus is disabled.
		Assert.True(group.isReady);
		Assert.False(cinema.isAnySequencerRunning);

		focus.enabled = true;
		// With focus enabled the sequence starts within two frames. The section is current but not
		// yet done, since step one is still waiting out its second.
		EngineLoop.RunFrames(2);
		Assert.True(cinema.isAnySequencerRunning);
		Assert.Equal("section_welcome", cinema.currentSectionId);
		Assert.False(cinema.IsSectionCompleted("section_welcome"));

		Assert.True(EngineLoop.RunUntil(() => cinema.IsSequenceCompleted("welcome"), 5f));
		Assert.True(cinema.IsSectionCompleted("section_welcome"));
		// The completed section is saved in PlayerPrefs under "__cinematics".
		Assert.Equal("section_welcome", PlayerPrefs.GetString("__cinematics"));
	}
}
