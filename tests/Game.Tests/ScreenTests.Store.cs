/*
 * Each test boots the session, builds the screens' objects by hand, sends their button messages
 * with SendMessage and waits up to five seconds with EngineLoop.RunUntil for what the server
 * answers. The spin test follows one basic spin from the store's offer, through a GachaRewards
 * reply and the reveal pages, to the results panel and back to the store. The XP tests spend items
 * on characters and read back the profile's experience, level and item counts. The countdown test
 * checks how TimeCountdownDisplay formats three remaining times.
 */
using System.Linq;
using TaltaDor.DataModel;
using TaltaDor.Gacha;
using TaltaDor.Profile;
using UnityEngine;
using Xunit;

// The store's and the team screen's jobs that the game server stand-in answers, through the
// screens' own code from the booted game.
public partial class ScreenTests
{
	[Fact]
	public void ABasicSpinFromItsOfferGoesThroughTheRevealsPagesOfWhatTheStandInDrewToTheResultsWhoseOkBringsTheStoreBack()
	{
		SessionManager session = Boot();
		// The store screen is filled from the polled store, so it must have arrived before the
		// screen is built.
		Assert.True(EngineLoop.RunUntil(() => PolledStatsManager.Instance.store != null, 5f));
		RevealCurrency currency;
		GachaRevealController reveal = RevealScene(out currency);
		RevealNewSuit suit = RevealPage<RevealNewSuit>("suit", currency.transform.parent);
		suit.charDisplay = Make<CharacterInfoDisplay>("character", suit.left.flat);
		suit.skillDisplay = Make<SkillInfoDisplay>("skill", suit.right.flat);
		suit.situation = Make<UILabel>("situation", suit.left.flat);
		suit.flair = new[] { new GameObject("flair") };
		suit.situationStart = Make<SwitchGameObjects>("situations", suit);
		suit.doAutoContinue = new bool[8];
		suit.hideOnContinue = new GameObject[0];
		// The first template, from RevealScene, stays, and a Suit page is added, so a draw of
		// either reward type has a page to show.
		reveal.templates = new[] { reveal.templates[0], new GachaRevealController.Display { type = RewardType.Suit, template = suit } };
		reveal.gameObject.SetActive(true);

		// The store, on its basic tab: an offer's panel holds its BasicGachaDisplay.
		GameObject root = new GameObject("StoreSubscreen");
		// An inactive object delays its components' Awake and OnEnable until SetActive(true)
		// below, so the store only starts once every field here is wired.
		root.SetActive(false);
		StoreController store = root.AddComponent<StoreController>();
		foreach (StoreController.Group group in new[] { store.basicGacha, store.premiumGacha, store.itemStore, store.currencyPurchase })
		{
			group.parent = Make<UIWidget>("tab", store).gameObject;
			group.advertPane = Make<UIWidget>("pane", group.parent.transform);
			group.contentParent = Make<UIGrid>("offers", group.parent.transform).transform;
		}
		// The offer panels found in contents below are searched for a BasicGachaDisplay beneath
		// them, which this template holds.
		store.basicGacha.advertTemplate = Make<UIWidget>("offer", store.basicGacha.contentParent).gameObject;
		Make<PrefabProxy>("prefab", store.basicGacha.advertTemplate.transform);
		BasicGachaDisplay offer = Make<BasicGachaDisplay>("basic", store.basicGacha.advertTemplate.transform);
		offer.generalDisplay = Make<GeneralGachaDisplay>("general", offer);
		offer.generalDisplay.suitFrontImages = offer.generalDisplay.suitBackImages = new UISpriteProxy[0];
		offer.generalDisplay.otherTexts = new GeneralGachaDisplay.TextEntry[0];
		offer.freeOption = new BasicGachaDisplay.FreePurchaseOption
		{
			parent = new GameObject("free"), waitParent = new GameObject("wait"), readyParent = new GameObject("ready"), countdown = Make<UILabel>("countdown", offer),
		};
		offer.modelDisplay = Make<AnchorTransform>("model", offer).gameObject;
		store.results.parent = Make<UIWidget>("results", store).gameObject;
		store.results.template = Make<UIWidget>("result", store.results.parent.transform).gameObject;
		store.results.flair = new GameObject("flair");
		store.tabBar = new GameObject("tabs");
		store.basicModelCamera = Make<Camera>("basic camera", store);
		store.premiumModelCamera = Make<Camera>("premium camera", store);
		// The store turns it on when the basic offers are filled.
		store.basicModelCamera.gameObject.SetActive(false);
		root.SetActive(true);
		Assert.True(EngineLoop.RunUntil(() => store.basicModelCamera.gameObject.activeSelf, 5f));

		GachaRewards drawn = null;
		// The handler keeps the GachaRewards body, so the draw's result can be compared with what
		// the screens show.
		session.lobbyResponseProcessor.AddHandler(GachaConstants.moduleId, TaltaDor.Gacha.MessageType.GachaRewards, m => drawn = (GachaRewards)m.body);
		// The balance before the spin; a balance of 1000 with a gachaSmallCost of 100, for
		// example, must read 900 afterwards.
		int asc = session.UserProfile.GetCurrency((CurrencyId)DataModelConstants.Asc);
		// The small option's button, in the offer's panel.
		store.basicGacha.contents[0].GetComponentInChildren<BasicGachaDisplay>().SendMessage("OnSmallOption");

		Assert.True(EngineLoop.RunUntil(() => drawn != null, 5f));
		Assert.Equal(asc - (int)session.DataModel.NumericalSettings["gachaSmallCost"], session.UserProfile.GetCurrency((CurrencyId)DataModelConstants.Asc));
		// A small spin must bring exactly one reward.
		Reward reward = Assert.Single(drawn.Rewards);
		Assert.True(EngineLoop.RunUntil(() => reveal.confirmButton.activeSelf, 5f));
		// The draw is random, so only the page for the drawn type is checked: a currency shows its
		// value followed by " ISO-8", and a suit shows its id and is added to the Skins of the
		// character that DataModel.Skins names for it.
		if (reward.RewardType == RewardType.Currency)
		{
			Assert.Equal(reward.RewardValue + " ISO-8", currency.description.text);
		}
		else
		{
			Assert.Equal(reward.RewardId, suit.charDisplay.suitId.Value);
			Assert.Contains(reward.RewardId, session.UserProfile.Characters[session.DataModel.Skins[reward.RewardId].CharacterId].Skins);
		}
		// Confirming closes the reveal, and the store then shows its results while it hides the
		// tab bar.
		reveal.confirmButton.SendMessage("OnClick");
		Assert.True(EngineLoop.RunUntil(() => !reveal.gameObject.activeSelf, 5f));
		Assert.True(store.results.parent.activeSelf);
		Assert.False(store.tabBar.activeSelf);

		// The results panel's OK button.
		store.SendMessage("OnResponseConfirm");
		// The results' OK restores the tab bar, the basic tab and, last of these, the basic model
		// camera.
		Assert.True(EngineLoop.RunUntil(() => store.basicModelCamera.gameObject.activeSelf, 5f));
		Assert.False(store.results.parent.activeSelf);
		Assert.True(store.tabBar.activeSelf && store.basicGacha.parent.activeSelf);
	}

	[Fact]
	public void AnXpItemSpentOnACharacterRaisesItsExperienceAndLevel()
	{
		SessionManager session = Boot();
		CharacterXpItemDisplay display = XpItemDisplay();
		display.SetCharacter((CharacterId)"striker");
		// The character starts at level 1 of 5.
		Assert.Equal("LVL 1/5", display.levelLabel.text);

		// The popup's level-up button.
		display.SendMessage("OnLevelupButton");

		// From zero experience, one spent item adds exactly its Amt, which is enough for level 2,
		// and the player's three items drop to two.
		Assert.True(EngineLoop.RunUntil(() => session.UserProfile.Characters["striker"].Experience == display.curItem.Amt, 5f));
		Assert.Equal(2, session.UserProfile.Characters["striker"].Level);
		Assert.Equal(2, session.UserProfile.XpCharItems[display.curItem.XpItemId]);
	}

	[Fact]
	public void ACharacterWhoseClasssXpItemComesAfterAnExhaustedOneCanLevel()
	{
		SessionManager session = Boot();
		CharacterXpItemDisplay display = XpItemDisplay();
		CharacterXpItemManager items = CharacterXpItemManager.Instance;
		// The striker's class's item comes first in the player's; its three are spent.
		display.SetCharacter((CharacterId)"striker");
		// The striker's class item must be the map's first key, or emptying it would not put it
		// ahead of the guardian's.
		Assert.Equal(display.curItem.XpItemId, items.playerXpItemMap.Keys.First());
		for (int i = 0; i < 3; i++)
		{
			// Three uses empty the stock, and the wait below holds until the map's count reads
			// zero.
			items.ApplyXpItem(display.curItem.XpItemId, (CharacterId)"striker");
		}
		Assert.True(EngineLoop.RunUntil(() => items.playerXpItemMap[display.curItem.XpItemId] == 0, 5f));

		// The guardian's class item lies after the emptied one, and its level-up must still reach
		// level 2.
		display.SetCharacter((CharacterId)"guardian");
		display.SendMessage("OnLevelupButton");

		Assert.True(EngineLoop.RunUntil(() => session.UserProfile.Characters["guardian"].Level == 2, 5f));
	}

	[Fact]
	public void TheStepUpCountdownShowsASingleDayASingleHourAndASingleMinute()
	{
		Boot();
		// Its scene's keys are not served, so the countdown uses its own formats.
		TimeCountdownDisplay countdown = Make<TimeCountdownDisplay>("countdown");
		countdown.label = Make<UILabel>("label", countdown);
		countdown.translateKey = new TimeCountdownDisplay.TranslateKey { dayHour = "countdown_day_hour", hourMin = "countdown_hour_min", minSec = "countdown_min_sec" };
		// Milliseconds in a minute; both the duration and the end time are in milliseconds, the
		// end measured from TimeUtility.ServerTs.
		long minute = 60000;

		// 25 h 40 min is 1 day, 1 hour and 40 minutes; the day-hour format drops the minutes,
		// giving "1d 1h".
		countdown.SetCountdown((25 * 60 + 40) * minute, TimeUtility.ServerTs + (25 * 60 + 40) * minute);
		EngineLoop.RunFrame();
		Assert.Equal("1d 1h", countdown.label.text);

		// Half a second short of the whole value, so a frame's time (at most a third of a second)
		// keeps the shown fields the same.
		countdown.SetCountdown(90 * minute - 500, TimeUtility.ServerTs + 90 * minute - 500);
		EngineLoop.RunFrame();
		// 89 min 59.5 s shows as "1h 29m", with the seconds cut off.
		Assert.Equal("1h 29m", countdown.label.text);

		// 61.5 s shows as "1m 1s", and the display stays active because time remains.
		countdown.SetCountdown(61500, TimeUtility.ServerTs + 61500);
		EngineLoop.RunFrame();
		Assert.Equal("1m 1s", countdown.label.text);
		Assert.True(countdown.gameObject.activeSelf);
	}

	// An XP item display (the count, the level and its bar) once the player's items have arrived.
	static CharacterXpItemDisplay XpItemDisplay()
	{
		CharacterXpItemDisplay display = Make<CharacterXpItemDisplay>("xp item");
		display.itemLeftLabel = Make<UILabel>("left", display);
		display.levelLabel = Make<UILabel>("level", display);
		display.xpBar = Make<UIProgressBar>("bar", display);
		// The display is only handed back once the player's XP item map has arrived.
		Assert.True(EngineLoop.RunUntil(() => CharacterXpItemManager.Instance.playerXpItemMap != null, 5f));
		return display;
	}
}
