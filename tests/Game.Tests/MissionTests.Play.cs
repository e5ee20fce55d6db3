using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TaltaDor.DataModel;
using TaltaDor.Game;
using UnityEngine;
using Xunit;

// Missions through the game's own code, in this process, against the game-server stand-in: the
// boot, the planet screen's match, the core game scene (made here as its scene file would hold
// it: the scripts, with a blank object for each object their fields name), play and its ends.
public partial class MissionTests : BootedTests
{
	// Boots (unless booted), asks for a match on the planet and plays until the mission's entities are in.
	void StartMission(string planet, int entities)
	{
		if (game == null)
		{
			Boot();
		}
		MinigameSceneController.GotoPlanet((PlanetId)planet);
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "CoreGameScene", 10f));
		BuildCoreGameScene();
		Assert.True(EngineLoop.RunUntil(() => GameManager.Instance.CurrentGameStatus == GameManager.GameStatus.Playing
			&& EntityManager.Instance.activeEntities.Count == entities, 20f));
	}

	static void BuildCoreGameScene()
	{
		EntityManager.disableEntityBlobShadowForTesting = true;
		GameObject root = new GameObject("CoreGameScene");
		Type[] statusIcons = typeof(GUIGameImp).Assembly.GetTypes().Where(it => it.Name == "AllyStatusIcon" || it.Name == "BossStatusIcon").OrderBy(it => it.Name).ToArray();
		Build<EntityManager>(root);
		Build<WaveMessageController>(root);
		DeathUIController death = Build<DeathUIController>(root);
		Build<GUIGameImp>(root, it =>
		{
			it.deathUI = death;
			it.entityTemplate = Template<GUIEntityImp>(it, "enemy");
			it.allyEntityTemplate = Template<GUIEntityImp>(it, "ally", statusIcons[0]);
			it.selfEntityTemplate = Template<GUIEntityImp>(it, "self", statusIcons[0]);
			it.bossEntityTemplate = Template<GUIEntityImp>(it, "boss", statusIcons[1]);
			it.interactiveEntityTemplate = Template<GUIEntityImp>(it, "interactive");
		});
		Build<GUIOverlayController>(root, it =>
		{
			it.heroTemplate = Template<GUIHeroImp>(it, "hero", typeof(BoxCollider));
			it.skillTemplate = Template<GUISkillImp>(it, "skill", typeof(BoxCollider));
		});
		Build<ResultController>(root, it => it.slotParent = Build<UIWidget>(it.gameObject).gameObject);
		Build<HudManager>(root);
		Build<MinigameSceneController>(root);
	}

	// A HUD template: its script and the components given, alone in a grid that clones go into.
	static GameObject Template<T>(Component owner, string name, params Type[] with) where T : Component
	{
		GameObject grid = new GameObject(name + "s");
		grid.transform.parent = owner.transform;
		grid.AddComponent<UIGrid>();
		T template = Build<T>(grid);
		foreach (Type type in with)
		{
			template.gameObject.AddComponent(type);
		}
		return template.gameObject;
	}

	static T Build<T>(GameObject parent, Action<T> wire = null) where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		go.transform.parent = parent.transform;
		T component = (T)Add(go, typeof(T), 0);
		if (wire != null)
		{
			wire(component);
		}
		Fill(component, go.transform, 2);
		go.SetActive(true);
		return component;
	}

	// The component after those it requires, its fields filled as deep as depth goes.
	static Component Add(GameObject go, Type type, int depth)
	{
		foreach (CustomAttributeData required in type.GetCustomAttributesData().Where(it => it.AttributeType == typeof(RequireComponent)))
		{
			Add(go, (Type)required.ConstructorArguments[0].Value, 0);
		}
		Component component = go.AddComponent(type);
		if (depth > 0)
		{
			Fill(component, go.transform, depth - 1);
		}
		return component;
	}

	// Each empty public field an object of its own (a lone element for a list), as the scene file
	// would give it.
	static T Fill<T>(T target, Transform parent, int depth)
	{
		foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type type = field.FieldType;
			Type element = type.IsArray ? type.GetElementType()
				: type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
			object value = field.GetValue(target);
			if (value != null && (element == null || ((IList)value).Count > 0))
			{
				continue;
			}
			object blank = Blank(element ?? type, field.Name, parent, depth);
			if (element != null && blank != null)
			{
				IList list = type.IsArray ? Array.CreateInstance(element, 1) : (IList)Activator.CreateInstance(type);
				if (type.IsArray)
				{
					list[0] = blank;
				}
				else
				{
					list.Add(blank);
				}
				blank = list;
			}
			field.SetValue(target, blank);
		}
		return target;
	}

	static object Blank(Type type, string name, Transform parent, int depth)
	{
		if (typeof(UnityEngine.Object).IsAssignableFrom(type))
		{
			GameObject child = new GameObject(name);
			child.transform.parent = parent;
			return type == typeof(GameObject) ? child : type == typeof(Transform) ? child.transform
				: typeof(Component).IsAssignableFrom(type) && !type.IsAbstract ? Add(child, type, depth) : null;
		}
		return type.IsClass && type.IsNestedPublic && type.GetConstructor(Type.EmptyTypes) != null
			? Fill(Activator.CreateInstance(type), parent, depth) : null;
	}

	static IntentEntity[] Enemies()
	{
		return EntityManager.Instance.GetAllActiveEntities().Where(it => it.type == IntentEntity.Type.Enemy).ToArray();
	}

	// The hero's active skill, whenever its button is ready, until the wave is down or the mission
	// has ended: unaimed, it fires at the nearest enemy once the aim times out.
	static void StrikeUntilTheWaveIsDown(Func<bool> ended)
	{
		GUISkillImp button = UnityEngine.Object.FindObjectsOfType<GUISkillImp>().First(it => it.gameObject.activeInHierarchy && it.GetSkillId() == "striker_skill3_lv1");
		while (!ended() && Enemies().Length > 0)
		{
			int standing = Enemies().Length;
			Assert.True(EngineLoop.RunUntil(() => button.collider.enabled, 10f));
			button.SendMessage("OnSkillSelected");
			Assert.True(EngineLoop.RunUntil(() => Enemies().Length < standing || ended(), 10f));
		}
	}

	[Fact]
	public void AMissionPlaysFromTheMatchToTheResults()
	{
		Snapshot lastSnapshot = null;
		bool? won = null;
		int defeated = 0;
		int defeatedAtTheEnd = 0;
		StartMission("rocky", 3);
		SessionManager.Instance.gameResponseProcessor.AddHandler(GameConstants.moduleId, TaltaDor.Game.MessageType.Snapshot, m => lastSnapshot = (Snapshot)m.body);
		SessionManager.Instance.gameResponseProcessor.MissionEnded += success => { won = success; defeatedAtTheEnd = defeated; };

		// An enemy the client lost comes back with the next snapshot, where the server has it.
		IntentEntity lost = Enemies()[0];
		short lostId = lost.entityId;
		EntityManager.Instance.DestroyEntity(lost, true);
		Assert.True(EngineLoop.RunUntil(() => EntityManager.Instance.GetEntity(lostId) != null, 5f));
		Position sent = lastSnapshot.Entities.Find(it => it.Id == lostId).Position;
		Assert.Equal(NetworkStreamUtils.DecodeWorldPosition(sent.X, sent.Y), EntityManager.Instance.GetEntity(lostId).transform.position);

		foreach (IntentEntity enemy in Enemies())
		{
			enemy.Defeated += it => defeated++;
		}
		StrikeUntilTheWaveIsDown(() => won != null);

		Assert.True(EngineLoop.RunUntil(() => won != null, 5f));
		Assert.True(won.Value);
		Assert.Equal(2, defeatedAtTheEnd);
		ResultController results = Subscreen<ResultController>.Instance;
		Assert.True(EngineLoop.RunUntil(() => results.gameObject.activeInHierarchy && !string.IsNullOrEmpty(results.title.text), 5f));
		Assert.Equal("MISSION COMPLETED!", results.title.text);
		// The most damage in the match earns the top rank's event points, times the planet's "2.0x".
		Assert.Equal("200 EP", results.slots[0].eP.text);
	}

	[Fact]
	public void TheFrozenPlanetsBruteHasTheBossBarAndIndicatorAndFellingItWinsTheMission()
	{
		Boot();
		// A brute that one strike fells.
		game.server.content.model.Characters["brute"].BaseStamina = 1;
		bool? won = null;
		MinigameSceneController.GotoPlanet((PlanetId)"frozen");
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "CoreGameScene", 10f));
		BuildCoreGameScene();
		// The boss bar's name label and the target indicators, as the scene file holds them.
		GameObject bossTemplate = UnityEngine.Object.FindObjectOfType<GUIGameImp>().bossEntityTemplate;
		GalleniaCommon.BossStatusIcon bossIcon = bossTemplate.GetComponent<GalleniaCommon.BossStatusIcon>();
		bossIcon.nameLabel = Build<UILabel>(bossTemplate);
		Build<TargetIndicatorManager>(GameObject.Find("CoreGameScene"), it => it.bossIndicatorCount = 1);
		Assert.True(EngineLoop.RunUntil(() => GameManager.Instance.CurrentGameStatus == GameManager.GameStatus.Playing
			&& EntityManager.Instance.activeEntities.Count == 2, 20f));
		SessionManager.Instance.gameResponseProcessor.MissionEnded += success => won = success;

		IntentEntity brute = EntityManager.Instance.GetAllActiveEntities().Single(it => it.type == IntentEntity.Type.BossEnemy);
		GalleniaCommon.BossStatusIcon bar = UnityEngine.Object.FindObjectsOfType<GalleniaCommon.BossStatusIcon>().Single(it => it.myEntity == brute);
		Assert.Equal("Brute", bar.nameLabel.text);
		TargetIndicator indicator = UnityEngine.Object.FindObjectsOfType<TargetIndicator>().Single(it => it.target == brute.transform);
		Assert.Equal(EntityManager.Instance.GetPlayerEntity().transform, indicator.origin);

		SessionManager.Instance.SendGameMessage(new PlayerIntent { EntityId = EntityManager.Instance.GetPlayerEntity().entityId, TargetId = brute.entityId });
		Assert.True(EngineLoop.RunUntil(() => won != null, 10f));
		Assert.True(won.Value);
		// A lowest score of 1 (under 10) still ranks its player and shows the event points.
		ResultController results = Subscreen<ResultController>.Instance;
		Assert.True(EngineLoop.RunUntil(() => results.gameObject.activeInHierarchy && !string.IsNullOrEmpty(results.slots[0].eP.text), 5f));
		Assert.Equal("200 EP", results.slots[0].eP.text);
	}

	[Fact]
	public void TheMatchupScreenShowsTheSquadsBoostAndInPlayTheHudCountsTheAssaultsWaveDown()
	{
		Boot();
		MinigameSceneController.GotoPlanet((PlanetId)"rocky");
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "CoreGameScene", 10f));
		// As its scene holds it: a slot's portrait, its boost label in its box, its class boosts'
		// template in a grid in their row.
		MatchupController.Slot slot = null;
		Build<MatchupController>(new GameObject("MatchupSubscreen"), it => it.slots = new[] { slot = Fill(new MatchupController.Slot
		{
			charDisplay = Build<UIWidget>(it.gameObject).gameObject.AddComponent<CharacterInfoDisplay>(),
			eventBoostLabel = Build<UILabel>(Build<UIWidget>(it.gameObject).gameObject, label => label.text = "x{0}"),
			classBoostTemplate = Template<UISprite>(Build<UIWidget>(it.gameObject), "classBoost").GetComponent<UISprite>(),
		}, it.transform, 2) });
		slot.charDisplay.previewIconProxy = Build<UISpriteProxy>(slot.charDisplay.gameObject);
		BuildCoreGameScene();

		// The new player's squad wears one of the season's boost suits.
		Assert.True(EngineLoop.RunUntil(() => slot.eventBoostLabel.processedText == "x2", 10f));
		Assert.True(slot.eventBoostLabel.transform.parent.gameObject.activeSelf);
		Assert.False(slot.eventBoostNone.activeSelf);
		Assert.True(EngineLoop.RunUntil(() => GameManager.Instance.CurrentGameStatus == GameManager.GameStatus.Playing && Enemies().Length == 2, 20f));

		// Three strikes at one drone fell it; the other is the last of the wave that wins the mission.
		IntentEntity hero = EntityManager.Instance.GetPlayerEntity(), drone = Enemies()[0];
		for (int i = 0; i < 3; i++)
		{
			SessionManager.Instance.SendGameMessage(new PlayerIntent { EntityId = hero.entityId, TargetId = drone.entityId });
		}
		Assert.True(EngineLoop.RunUntil(() => Subscreen<GUIOverlayController>.Instance.missionStatus.text == "One enemy left", 10f));
		Assert.Single(Enemies());
	}

	[Fact]
	public void OnceTheUdpHandshakeIsDoneTheHerosIntentsGoOverItToTheMission()
	{
		StartMission("rocky", 3);
		UdpServerConnection udp = SessionManager.Instance.UdpGameServerConnection;
		Assert.True(EngineLoop.RunUntil(() => udp.Available, 5f));
		long sent = udp.messageFactory.BytesSent;

		GUISkillImp button = UnityEngine.Object.FindObjectsOfType<GUISkillImp>().First(it => it.gameObject.activeInHierarchy && it.GetSkillId() == "striker_skill3_lv1");
		Assert.True(EngineLoop.RunUntil(() => button.collider.enabled, 10f));
		button.SendMessage("OnSkillSelected");
		Assert.True(EngineLoop.RunUntil(() => Enemies().Length < 2, 10f));
		Assert.True(udp.messageFactory.BytesSent > sent);
	}

	[Fact]
	public void InASessionsSecondMissionOneSkillSendsOneIntentAndTheHudCountsTheWave()
	{
		StartMission("rocky", 3);
		GameManager.Instance.OnQuitButton();
		StandardPopupDataModel ask = (StandardPopupDataModel)PopupManager.CurrentPopupDM;
		PopupManager.Hide(ask);
		ask.rightAction();
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == AppConfig.defaultScene.ToString(), 10f));
		// The scene file's root controller takes the scene, the standing hero with it, as it goes.
		UnityEngine.Object.Destroy(GameObject.Find("CoreGameScene"));

		StartMission("rocky", 3);
		short hero = EntityManager.Instance.GetPlayerEntity().entityId;
		// The first mission's HUD let go of the game manager as it went, so this one's counts the wave
		// as a drone falls to three strikes.
		IntentEntity drone = Enemies()[0];
		for (int i = 0; i < 3; i++)
		{
			SessionManager.Instance.SendGameMessage(new PlayerIntent { EntityId = hero, TargetId = drone.entityId });
		}
		Assert.True(EngineLoop.RunUntil(() => Subscreen<GUIOverlayController>.Instance.missionStatus.text == "One enemy left", 10f));

		// The stand-in casts the skill once for each intent that names the hero.
		int casts = 0;
		SessionManager.Instance.gameResponseProcessor.AddHandler(GameConstants.moduleId, TaltaDor.Game.MessageType.EventList,
			m => casts += ((EventList)m.body).Events.Count(it => it.Type == EventType.InitiateSkill && it.EntityId == hero));
		GUISkillImp button = UnityEngine.Object.FindObjectsOfType<GUISkillImp>().First(it => it.gameObject.activeInHierarchy && it.GetSkillId() == "striker_skill3_lv1");
		Assert.True(EngineLoop.RunUntil(() => button.collider.enabled, 10f));
		button.SendMessage("OnSkillSelected");
		Assert.True(EngineLoop.RunUntil(() => casts > 0, 5f));
		Assert.False(EngineLoop.RunUntil(() => casts > 1, 1f));
	}

	[Fact]
	public void AWonMissionsRewardsAreInTheProfileAndThePlanetThenGivesItsNextMission()
	{
		MissionEnds ends = null;
		StartMission("rocky", 3);
		SessionManager session = SessionManager.Instance;
		session.gameResponseProcessor.AddHandler(GameConstants.moduleId, TaltaDor.Game.MessageType.MissionEnds, m => ends = (MissionEnds)m.body);
		StrikeUntilTheWaveIsDown(() => ends != null);

		Assert.True(EngineLoop.RunUntil(() => ends != null && session.UserProfile.MissionProgress["rocky"].PlayerWins == 1, 10f));
		Rewards rewards = ends.MissionRewards[session.localPlayerId];
		// As the rewards screen compares them: the profile cached before the mission and the new one.
		TaltaDor.Profile.Profile before = session.GetCachedProfile(), after = session.UserProfile;
		Assert.All(after.Squad, id => Assert.Equal(rewards.Experience, after.Characters[id].Experience - before.Characters[id].Experience));
		Assert.Equal(rewards.EventPoints, after.EventPoints - before.EventPoints);
		string iso8 = DataModelConstants.Iso8;
		Assert.Equal(rewards.Currency[iso8], after.GetCurrency(iso8) - before.GetCurrency(iso8));

		MinigameSceneController.GotoPlanet((PlanetId)"rocky");
		Assert.True(EngineLoop.RunUntil(() => session.CurrGameTokenResponse != null, 5f));
		Assert.Equal("rocky_mission2", session.CurrGameTokenResponse.MissionId);
	}

	[Fact]
	public void ATappedEnemyOutOfReachIsReachedAndDamaged()
	{
		StartMission("rocky", 3);
		IntentEntity hero = EntityManager.Instance.GetPlayerEntity(), drone = Enemies()[0];
		float stamina = drone.GetStat(EntityStatId.Stamina);
		Assert.True(Vector3.Distance(hero.transform.position, drone.transform.position) > 2);
		// As EntityInput sends a tap on an enemy: the hero goes for it with its strike.
		SessionManager.Instance.SendGameMessage(new PlayerIntent { EntityId = hero.entityId, TargetId = drone.entityId });
		Assert.True(EngineLoop.RunUntil(() => drone.GetStat(EntityStatId.Stamina) < stamina, 5f));
	}

	[Fact]
	public void AnEntityLosesStaminaToDamageAndIsDefeatedAtNone()
	{
		Boot();
		Build<EntityManager>(new GameObject("CoreGameScene"));
		IntentEntity drone = EntityManager.Instance.CreateEntity(9, "drone1", string.Empty, 30, 30).GetComponent<IntentEntity>();
		List<float> reported = new List<float>();
		bool defeated = false;
		drone.StaminaChanged += (sender, oldValue, newValue, maxValue) => reported.Add(newValue);
		drone.Defeated += sender => defeated = true;

		drone.HandleEvent(new TaltaDor.Game.Event { Type = EventType.Damage, EntityId = 9, Stamina = 12, MaxStamina = 30 }, (SequenceNumber)2);
		Assert.Equal(12, drone.GetStat(EntityStatId.Stamina));
		Assert.False(drone.isDead);

		// A hit sent before the last one is stale and changes nothing.
		drone.HandleEvent(new TaltaDor.Game.Event { Type = EventType.Damage, EntityId = 9, Stamina = 20, MaxStamina = 30 }, (SequenceNumber)1);
		drone.HandleEvent(new TaltaDor.Game.Event { Type = EventType.Damage, EntityId = 9, Stamina = 0, MaxStamina = 30 }, (SequenceNumber)3);
		drone.HandleEvent(new TaltaDor.Game.Event { Type = EventType.Defeat, EntityId = 9 }, null);
		Assert.Equal(new float[] { 12, 0, 0 }, reported);
		Assert.True(drone.isDead);
		Assert.True(defeated);
	}

	[Fact]
	public void TheLocalPlayersDeathLeadsToARevivalOrToSpectating()
	{
		// The frozen planet's brute fells a hero a blow.
		StartMission("frozen", 2);
		long me = SessionManager.Instance.localPlayerId;
		DeathUIController death = Subscreen<DeathUIController>.Instance;

		Assert.True(EngineLoop.RunUntil(() => death.gameObject.activeSelf, 20f));
		Assert.Equal(PlayerState.Dead, GameManager.Instance.PlayerStatusDict[me].State);
		int energy = SessionManager.Instance.UserProfile.GetBattleEnergy();
		death.OnBEChoice(1);
		Assert.True(EngineLoop.RunUntil(() => GameManager.Instance.PlayerStatusDict[me].State == PlayerState.Playing, 5f));
		Assert.True(EngineLoop.RunUntil(() => SessionManager.Instance.UserProfile.GetBattleEnergy() == energy - 1, 5f));
		Assert.True(EngineLoop.RunUntil(() => EntityManager.Instance.GetPlayerEntity() != null, 5f));

		Assert.True(EngineLoop.RunUntil(() => death.gameObject.activeSelf, 20f));
		death.OnSpectate();
		StandardPopupDataModel sure = (StandardPopupDataModel)PopupManager.CurrentPopupDM;
		PopupManager.Hide(sure);
		sure.rightAction();
		Assert.True(EngineLoop.RunUntil(() => GameManager.Instance.PlayerStatusDict[me].State == PlayerState.Observing, 5f));
	}

	[Fact]
	public void ABoostChosenOnTheUpsellDuringTheWarmUpTakesBattleEnergy()
	{
		game = new BootedGame(warmupDelay: 3);
		MinigameSceneController.GotoPlanet((PlanetId)"rocky");
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "CoreGameScene", 10f));
		BuildCoreGameScene();
		UpsellController upsell = Build<UpsellController>(new GameObject("UpsellSubscreen"));
		Assert.True(EngineLoop.RunUntil(() => GameManager.Instance.CurrentGameStatus == GameManager.GameStatus.Warmup, 20f));
		int energy = SessionManager.Instance.UserProfile.GetBattleEnergy();

		Assert.True(upsell.beChoiceParent.activeSelf);
		upsell.SendMessage("OnBEChoice", 2);
		Assert.True(EngineLoop.RunUntil(() => SessionManager.Instance.UserProfile.GetBattleEnergy() == energy - 1, 5f));
		Assert.Equal(GameManager.GameStatus.Warmup, GameManager.Instance.CurrentGameStatus);
	}

	[Fact]
	public void TheQuitButtonAsksOnceThenLeavesTheMission()
	{
		StartMission("rocky", 3);

		GameManager.Instance.OnQuitButton();
		GameManager.Instance.OnQuitButton();
		Assert.Equal(1, PopupManager.PopupCount);
		StandardPopupDataModel ask = (StandardPopupDataModel)PopupManager.CurrentPopupDM;
		PopupManager.Hide(ask);
		ask.rightAction();

		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == AppConfig.defaultScene.ToString(), 10f));
		Assert.Equal(GameManager.GameStatus.Uninitialized, GameManager.Instance.CurrentGameStatus);
		Assert.False(SessionManager.Instance.GameServerConnection.Connected);
		Assert.Null(GameManager.Instance.quitDialogModel);
	}

	[Fact]
	public void AMissionPastItsEndWithNoWordOfItIsLeftOnResume()
	{
		StartMission("rocky", 3);
		Assert.True(EngineLoop.RunUntil(() => Singleton<TranslateManager>.Instance.TryGet("mission_already_ended_title", out _), 5f));
		// The server's last word on the game: it ended a second ago.
		long now = SessionManager.Instance.ServerTime.Now().Value / 1000;
		GameInfo last = GameManager.Instance.CurrentGameInfo;
		SessionManager.Instance.UpdateGameInfo(new GameInfo { MissionId = last.MissionId, StartTime = now - 300, EndTime = now - 1, WaveProgress = last.WaveProgress });

		SessionManager.Instance.OnApplicationPause(false);
		EngineLoop.RunFrame();
		Assert.Equal(GameManager.GameStatus.Playing, GameManager.Instance.CurrentGameStatus);

		Assert.True(EngineLoop.RunUntil(() => GameManager.Instance.CurrentGameStatus == GameManager.GameStatus.Uninitialized, 5f));
		Assert.True(EngineLoop.RunUntil(() => PopupManager.CurrentPopupDM != null, 5f));
		Assert.Equal("Mission Over", ((StandardPopupDataModel)PopupManager.CurrentPopupDM).title);
	}
}
