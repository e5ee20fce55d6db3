// Game server stand-in: the files that the client downloads, made in code. The data model (a
// small Model: three characters with two skins and three skills each, two planets with two
// missions each, the tutorial's first mission, three currencies, levels, a season, daily login
// bonuses, an achievement, a basic gacha and the settings the client reads), the string table, and
// the warehouse of that data model's version (its index, the bundle dependency tree, and a blank
// placeholder of each bundle that the screens and the missions' loads ask for, and of the intro
// movie).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using Galdeza.AssetBundles;
using TaltaDor.DataModel;
using TaltaDor.StringTable;

namespace GameServer
{
	public class Content
	{
		public readonly int version;
		public readonly Model model;
		public readonly byte[] dataModelFile;
		public readonly byte[] stringsFile;
		// Warehouse files of the model's version by warehouse name; the index lists their names.
		public readonly Dictionary<string, byte[]> warehouse = new Dictionary<string, byte[]>();

		public Content(int version, string minimumClientVersion, int warmupDelay)
		{
			this.version = version;
			model = BuildModel(version, minimumClientVersion, warmupDelay);
			dataModelFile = Save(model, "data model");
			stringsFile = Save(new StringTable { Table = Strings(model) }, "strings");

			DependencyTree dependencies = new DependencyTree { Tree = new Dictionary<string, List<string>>() };
			warehouse[AssetId.MakeIdForSharedFeature(StartupManager.Feature.CoreGame).warehouseName] = Encoding.UTF8.GetBytes("feature bundle");
			// Blank placeholders (no art exists), by path, of what the screens and a mission's load
			// ask for: the icon and preview atlases of the characters, their classes' icon atlas, the
			// currencies' icon atlases, the heroes' skills atlases and the generic one (an empty
			// skill slot's icon), each skin's model, each mission's arena and preview atlas, the
			// generic effects, the store's panels, the gacha adverts and the loading screen's tip
			// pictures.
			// A model holds the components that the entity pool and the entities read from it and
			// nothing else: a rigidbody, a collider, an animator and the character shader controller
			// (the engine stand-in gives a loaded object the components its bundle names).
			Dictionary<string, string> bundles = new Dictionary<string, string>();
			// A blank placeholder's file holds its own path.
			Action<string> blank = path => bundles[path] = path;
			foreach (CharacterSkin skin in model.Skins.Values)
			{
				blank(skin.IconAtlas);
				blank(skin.PreviewAtlas);
				blank(model.Characters[skin.CharacterId].ClassIcon.assetName.fullPath);
				bundles[skin.GameModelPath] = "Rigidbody\nCapsuleCollider\nAnimator\nCharacterShaderController";
			}
			foreach (string hero in model.CharacterDefaults.Keys.Concat(new[] { "Generic" }))
			{
				blank(string.Format("Assets/Asset Bundles/Heroes/{0}/{0} skills Atlas.prefab", hero));
			}
			// A gacha's panel is a premium one when it has offers; the lobby names it "Store/<gachaId>".
			List<string> panels = new List<string> { "Store/Items/Normal", "Store/Currency/Normal", "GachaAdverts/login_advert", "GachaAdverts/mission_fail_advert" };
			foreach (Gacha gacha in model.Gacha.Values)
			{
				panels.Add("Store/" + (model.GachaOffers.Values.Any(it => it.GachaId == gacha.GachaId) ? "Premium" : "Basic") + "/Store/" + gacha.GachaId);
			}
			foreach (string panel in panels)
			{
				blank("Assets/Asset Bundles/" + panel + ".prefab");
			}
			foreach (Currency currency in model.Currencies.Values)
			{
				blank(currency.IconAtlas);
			}
			foreach (Mission mission in model.Missions.Values)
			{
				blank("Assets/Asset Bundles/Environments/" + model.Maps[mission.MapId].MapAsset + ".prefab");
				blank("Assets/Asset Bundles/" + mission.Path + ".prefab");
			}
			foreach (string action in new[] { GenericVfxManager.DamageAction, GenericVfxManager.DefeatAction, GenericVfxManager.KnockbackAction,
				GenericVfxManager.SwapInAction, GenericVfxManager.SwapOutAction, GenericVfxManager.HealEffect, GenericVfxManager.StunEffect,
				GenericVfxManager.BuffEffect, GenericVfxManager.DebuffEffect })
			{
				blank("Assets/Asset Bundles/VFX/Generic/default_" + action + "_fx_package.prefab");
			}
			foreach (BlurbImageAsset image in model.BlurbImageList)
			{
				blank("Assets/Asset Bundles/" + image.Path + ".prefab");
			}
			foreach (KeyValuePair<string, string> bundle in bundles)
			{
				string name = AssetId.MakeWarehouseName(bundle.Key);
				warehouse[name] = Encoding.UTF8.GetBytes(bundle.Value);
				dependencies.Tree[name] = new List<string>();
			}
			warehouse[AssetBundleManager.kDependencyName] = Save(dependencies, "dependencies");
			// The intro movie, a file that PresentVideo finds by its name.
			warehouse["appIntro"] = Encoding.UTF8.GetBytes("appIntro");
		}

		public byte[] WarehouseIndex()
		{
			return Encoding.UTF8.GetBytes(string.Join("\n", warehouse.Keys) + "\n");
		}

		private static byte[] Save<T>(T value, string name) where T : Thrift.Protocol.TBase
		{
			byte[] bytes;
			string error = ThriftUtility.Save(value, name, out bytes, ThriftUtility.SecureMode.None);
			if (error != null)
			{
				throw new InvalidOperationException(error);
			}
			return bytes;
		}

		private static Dictionary<string, string> Strings(Model model)
		{
			Dictionary<string, string> strings = new Dictionary<string, string>
			{
				{ "quit_app_button", "Quit" },
				{ "quit_app_message", "Leave the game now?" },
				{ "quit_app_title", "Quit" },
				{ "coregame_exit_title", "Leave Mission" },
				{ "coregame_exit_message", "Leave the mission now?" },
				{ "default_ok_label", "OK" },
				{ "ok_label", "OK" },
				{ "default_cancel_label", "Cancel" },
				{ "default_yes_label", "Yes" },
				{ "default_no_label", "No" },
				{ "network_error_title", "Network Error" },
				{ "network_error_message", "The server can't be reached." },
				{ "server_unavailable_title", "Server Unavailable" },
				{ "server_unavailable_message", "The server can't be reached. Try again later." },
				{ "reconnecting", "Reconnecting ..." },
				{ "reconnecting_title", "Reconnecting" },
				{ "reconnecting_message", "Reconnecting ..." },
				{ "game_connection_lost_title", "Connection Lost" },
				{ "game_connection_lost_message", "The connection to the mission was lost." },
				{ "game_connection_lost_label", "OK" },
				{ "update_required_title", "Update Required" },
				{ "update_required_message", "A new version of the game is required." },
				{ "update_required_label", "Update" },
				{ "major_error_retry_title", "Try Again?" },
				{ "major_error_retry_label", "Retry" },
				{ "major_error_quit_label", "Quit" },
				{ "major_error_region_download_failed_title", "Server List Unavailable" },
				{ "major_error_OutOfSpace_title", "Out of Space" },
				{ "major_error_OutOfSpace_message", "There is not enough free space on the device." },
				{ "major_error_Error_title", "Error" },
				{ "major_error_downloading_message", "A download failed." },
				{ "cur_language", "English" },
				{ "gamertag_hero_prefix", "Hero " },
				{ "gamertag_bot_prefix", "Bot " },
				{ "gacha_result_iso8_currency_description", "{0} ISO-8" },
				{ "gamer_tag_too_short", "At least {0} characters." },
				{ "gamer_tag_too_long", "At most {0} characters." },
				{ "gamer_tag_invalid", "Letters and digits only." },
				{ "achievement_first_wins_name", "First Win" },
				{ "achievement_first_wins_description", "Win {0} mission." },
				// The reveal's situations ("gacha_reveal_" and the situation's words): {0} is the
				// hero, {1} the suit.
				{ "gacha_reveal_new_char", "{0} joins your team." },
				{ "gacha_reveal_new_suit_higher_rarity", "{0} gets the suit {1}." },
				{ "gacha_reveal_new_suit_lower_rarity", "{0} gets the suit {1}." },
				{ "gacha_reveal_converted_to_iso8", "{0} already has {1}; it becomes ISO-8." },
				{ "not_enough_be_message", "This needs {0} battle energy; you have {1}." },
				{ "not_enough_be_store_message", "This needs {0} battle energy; you have {1}. Get more in the store?" },
				{ "not_enough_be_label", "OK" },
				{ "use_be_item_title", "Use Refills?" },
				{ "use_be_item_message", "You have {0} battle energy. Use {1} of your {2} refills?" },
				{ "party_invite_friends", "Invite Friends" },
				{ "party_disband_confirm_title", "Disband Party" },
				{ "party_disband_confirm_message", "Disband the party?" },
				{ "party_leave_confirm_title", "Leave Party" },
				{ "party_leave_confirm_message", "Leave the party?" },
				{ "party_need_friends_to_invite_title", "No Friends" },
				{ "party_need_friends_to_invite", "You have no friends to invite yet." },
				{ "party_disbanded_title", "Party Disbanded" },
				{ "party_disbanded_by_leader", "The leader disbanded the party." },
				{ "party_leader_description", "invites you to a mission" },
				{ "party_invite_join_button", "Join" },
				{ "askCoreSpectate#title", "Spectate" },
				{ "askCoreSpectate#message", "Watch your party play on?" },
				{ "askCoreSpectate#spectate", "Spectate" },
				{ "askCoreSpectate#cancel", "Cancel" },
				{ "askCoreQuit#title", "Leave Mission" },
				{ "askCoreQuit#message", "Leave the mission now?" },
				{ "askCoreQuit#quit", "Leave" },
				{ "askCoreQuit#cancel", "Cancel" },
				{ "gallery_currency_iso8_desc", "For skill upgrades." },
				{ "gallery_currency_ASC_desc", "For the store." },
				{ "gallery_currency_BE_desc", "For missions." },
				{ "login_bonus_title", "Daily Bonus" },
				{ "login_bonus_message", "A bonus for each day you play." },
				{ "welcome_gift", "Welcome Gift" },
				{ "currency_iso8_name", "ISO-8" },
				{ "currency_ASC_name", "ASC" },
				{ "currency_BE_name", "Battle Energy" },
				{ "gacha_stepup_step_left_label", "{0} steps left" },
				{ "gacha_stepup_last_step_label", "Last step" },
				{ "store_option_countdown_label", "Free in {0}" },
				{ "store_yield_basic_gacha_label", "Draws: {0}" },
				{ "store_confirm_buy_item_title", "Buy Item" },
				{ "store_confirm_buy_item_message", "Buy {0} x {1}?" },
				{ "cannot_user_chose_currency_item_offer", "You can't afford this item." },
				{ "store_gacha_spin_failed_title", "Spin Failed" },
				{ "store_gacha_spin_failed_message", "The spin didn't go through." },
				{ "store_gacha_spin_failed_label", "OK" },
				{ "confirm_skill_upgrade_title", "Upgrade Skill?" },
				{ "confirm_skill_upgrade_message", "Upgrade this skill for {0} ISO-8? You have {1} ISO-8." },
				{ "not_enough_iso8_error_title", "Not Enough ISO-8" },
				{ "not_enough_iso8_error_message", "You need {0} more ISO-8 to upgrade {1}." },
				{ "not_enough_iso8_error_ok", "OK" },
				{ "xp_item_popup_title", "XP Items" },
				{ "xp_item_popup_left_label", "Done" },
				{ "xp_item_spend_fail_title", "XP Item" },
				{ "xp_item_spend_fail_message", "The XP item couldn't be used." },
				{ "xp_item_spend_fail_label", "OK" },
				{ "mission_difficulty_0", "Normal" },
				{ "planet_locked_mastery", "Reach a higher mastery to unlock. Yours is {0}." },
				// The planet screen's locked rows past the served planets have no planet id.
				{ "planet__unlock", "Coming soon." },
				{ "rate_us_popup_message_1", "Do you like the game?" },
				{ "rate_us_popup_message_2", "Rate it in the store?" },
				{ "rate_us_popup_message_3", "Send us your feedback?" },
				{ "mission_success_title", "Mission Completed!" },
				{ "mission_success_message", "Event points earned per player" },
				{ "mission_failure_title", "Mission Failed" },
				{ "mission_failure_message", "Your team was defeated." },
				{ "mission_complete_leaderboard_message", "You are number {0} on the leaderboard." },
				{ "event_points_abbre", "EP" },
				{ "ally_has_fallen", "{0} has fallen." },
				{ "ally_has_rejoined", "{0} is back." },
				{ "mission_already_ended_title", "Mission Over" },
				{ "mission_already_ended_message", "This mission has already ended." },
				{ "mission_already_ended_label", "OK" },
				{ "game_mission_timeout_title", "Mission Timed Out" },
				{ "game_mission_timeout_message", "The mission didn't resume in time." },
				{ "game_quit_label", "Quit" },
				{ "gacha_advert_mission_fail_title", "{0} failed" },
				{ "gacha_advert_mission_fail_character_event_boost", "{0} gets an event bonus." },
				{ "gallery_event_points", "{0} EP" },
				{ "gallery_level_header", "{0}: ranks {1} to {2}" },
				{ "gallery_selected_tier", "{0} Rewards" },
				// The event screen's popups for a boost suit that the player has but doesn't wear,
				// and for one to get, by the season's message types.
				{ "event_details_notEquiped_title", "Not in Your Team" },
				{ "event_details_notEquiped_message", "Add this suit to your team for the event bonus." },
				{ "event_details_generic_title", "Play to Get It" },
				{ "event_details_generic_message", "Win missions to get this suit." },
				{ "event_details_gachaPremium_title", "In the Premium Gacha" },
				{ "event_details_gachaPremium_message", "Spin the premium gacha for this suit." },
				{ "event_details_eventPrizes_title", "An Event Prize" },
				{ "event_details_eventPrizes_message", "Earn event points to win this suit." },
				{ "profile_load_account_title", "Account Loaded" },
				{ "profile_load_account_body", "Another account was loaded. The game quits to switch to it." },
				{ "leaderboard_promoteBar_text", "Promotion" },
				{ "leaderboard_demoteBar_text", "Demotion" },
				{ "time_to_next_be", "Next in {0}" },
				{ "lcd_session_auth_error_title", "Sign-In Failed" },
				{ "lcd_session_auth_error_message", "Your account couldn't be signed in." },
				{ "lcd_session_unexpected_error_title", "Sign-In Error" },
				{ "lcd_session_unexpected_error_message", "Something went wrong while signing in." },
				{ "lcd_session_network_error_title", "Network Error" },
				{ "lcd_session_network_error_message", "The sign-in server can't be reached." },
				{ "lcd_session_cancel_error_title", "Sign-In Cancelled" },
				{ "lcd_session_cancel_error_message", "Sign-in was cancelled." },
			};
			// The heroes', suits' and skills' names are their ids in words: "striker_skill1_lv2" is
			// "Striker Skill 1 Lv 2".
			Func<string, string> words = id => CultureInfo.InvariantCulture.TextInfo.ToTitleCase(Regex.Replace(id, "(?<=[a-z])(?=[0-9])|_", " "));
			foreach (Character character in model.Characters.Values)
			{
				strings["hero_" + character.CharacterId + "_name"] = words(character.CharacterId);
			}
			foreach (CharacterSkin skin in model.Skins.Values)
			{
				strings["hero_" + skin.CharacterId + "_" + skin.SkinId + "_name"] = words(skin.SkinId);
			}
			foreach (Skill skill in model.Skills.Values)
			{
				strings["skill_" + skill.SkillId + "_name"] = words(skill.SkillId);
				strings["skill_" + skill.SkillId + "_description"] = "Deals " + skill.DamageMultiplier.ToString(CultureInfo.InvariantCulture) + "x damage.";
				strings["skill_effect_type_" + skill.EffectType + "_name"] = skill.EffectType.ToString();
			}
			foreach (CharacterClass characterClass in model.Characters.Values.Select(it => it.CharacterClass).Distinct())
			{
				strings["class_" + characterClass.ToString().ToLower() + "_name"] = characterClass.ToString();
				strings["gacha_advert_mission_fail_" + characterClass.ToString().ToLower() + "_message"] = "Bring a " + characterClass + ".";
			}
			// What the store, the gallery and the not-enough popups say of each currency and item.
			foreach (Currency currency in model.Currencies.Values)
			{
				string id = currency.CurrencyId, name = strings["currency_" + id + "_name"];
				strings["gallery_currency_" + id + "_title"] = "{0} " + name;
				strings["store_cost_" + id + "_label"] = "{0} " + name;
				strings["store_yield_" + id + "_amount"] = "{0} {1}";
				strings["not_enough_" + id + "_title"] = strings["gacha_not_enough_" + id + "_title"] = "Not Enough " + name;
				strings["not_enough_" + id + "_add_label"] = strings["gacha_not_enough_" + id + "_add_label"] = "Get More";
				strings["gacha_not_enough_" + id + "_message"] = "You don't have enough {0}.";
			}
			foreach (KeyValuePair<string, CurrencyItem> item in model.CurrencyItems)
			{
				string name = strings["currency_" + item.Value.CurrencyId + "_name"] + " Refill";
				strings["store_item_" + item.Key + "_name"] = name;
				strings["store_item_" + item.Key + "_yield"] = "{0} x {1}";
				strings["gallery_currency_" + item.Key + "_title"] = "{0} " + name;
				strings["gallery_currency_" + item.Key + "_desc"] = "Use it from the store.";
			}
			foreach (Gacha gacha in model.Gacha.Values)
			{
				strings["gacha_" + gacha.GachaId + "_title"] = words(gacha.GachaId) + " Gacha";
				strings["gacha_" + gacha.GachaId + "_description"] = "Spin for new suits.";
			}
			// Each mission's title and blurb; its mode's name and the HUD's lines of the mode: the key
			// wave's count of enemies left, and the time running out.
			foreach (Mission mission in model.Missions.Values)
			{
				string mode = mission.Mode.ToString();
				strings["mission_" + mission.MissionId + "_title"] = words(mission.MissionId);
				strings["mission_" + mission.MissionId + "_blurb"] = "Defeat every wave.";
				strings["mission_mode_" + mode.ToLower()] = words(mode.CamelCaseToUnderscore());
				strings[mode + "_wave_progress_remaining"] = "{0} enemies left";
				strings[mode + "_wave_progress_last"] = "One enemy left";
				strings[mode + "_time_almost_up"] = "Time is almost up!";
			}
			foreach (MissionWave wave in model.MissionWaveList)
			{
				strings["wave_announce_" + wave.WaveId + "_message"] = "Here they come!";
			}
			foreach (string planet in model.Planets.Keys)
			{
				strings["planet_" + planet + "_unlock"] = "Win the other planets' missions to unlock.";
			}
			foreach (Season season in model.Seasons.Values)
			{
				strings["event_" + season.SeasonId + "_title"] = words(season.SeasonId) + " Event";
				strings["event_" + season.SeasonId + "_subtitle"] = "On now";
				strings["event_" + season.SeasonId + "_name"] = words(season.SeasonId) + " Season";
				strings["event_" + season.SeasonId + "_description"] = "Win missions on " + string.Join(" and ", season.PlanetIds.Select(it => model.Planets[it].Name)) + " for event points.";
			}
			foreach (BlurbImageAsset image in model.BlurbImageList)
			{
				strings["blurb_" + image.Index + "_title"] = blurbs[image.Index, 0];
				strings["blurb_" + image.Index + "_message"] = blurbs[image.Index, 1];
			}
			foreach (Tier tier in model.Tiers.Values)
			{
				strings["tier_name_" + tier.TierName.ToLower()] = words(tier.TierId);
			}
			foreach (HomeController.SubscreenName screen in Enum.GetValues(typeof(HomeController.SubscreenName)))
			{
				strings[screen.ToString().CamelCaseToUnderscore() + "_scene_title"] = words(screen.ToString().CamelCaseToUnderscore());
			}
			return strings;
		}

		// The season and the gacha last until 2100; the data model's times are server timestamps
		// (milliseconds since 1970).
		private const long endOfTime = 4102444800000;

		private static readonly string[] characterIds = { "striker", "guardian", "scout" };
		// The loading screen's tips (title, message), by index.
		private static readonly string[,] blurbs =
		{
			{ "Battle Energy", "Each mission takes battle energy, and it refills over time." },
			{ "Boosted Suits", "Suits that the event boosts earn more event points." },
		};
		private static readonly CharacterClass[] classes = { CharacterClass.Blaster, CharacterClass.Bruiser, CharacterClass.Tactician };

		private static Model BuildModel(int version, string minimumClientVersion, int warmupDelay)
		{
			Model m = new Model
			{
				Version = version,
				Characters = new Dictionary<string, Character>(),
				Skins = new Dictionary<string, CharacterSkin>(),
				Skills = new Dictionary<string, Skill>(),
				SkillUpgradeList = new List<SkillUpgrade>(),
				Missions = new Dictionary<string, Mission>(),
				MissionUnlocks = new List<MissionUnlock>(),
				MissionUnlockRewardList = new List<MissionUnlockReward>(),
				MissionWaveList = new List<MissionWave>(),
				MissionTriggerList = new List<MissionTrigger>(),
				Maps = new Dictionary<string, MissionMap>(),
				MissionRewardBrackets = new Dictionary<string, MissionRewardBracket>(),
				Planets = new Dictionary<string, Planet>(),
				Seasons = new Dictionary<string, Season>(),
				Tiers = new Dictionary<string, Tier>(),
				LevelList = new List<LevelEntry>(),
				RarityList = new List<RarityEntry>(),
				Currencies = new Dictionary<string, Currency>(),
				CurrencyItems = new Dictionary<string, CurrencyItem>(),
				CharacterXpItems = new Dictionary<string, CharacterXpItem>(),
				StoreItems = new Dictionary<string, StoreItem>(),
				Gacha = new Dictionary<string, Gacha>(),
				GachaOffers = new Dictionary<string, GachaOffer>(),
				GachaGuarantee = new Dictionary<string, GachaGuarantee>(),
				GachaBuckets = new Dictionary<string, GachaBucket>(),
				DailyLoginBonuses = new Dictionary<string, DailyLoginBonus>(),
				EventRewardList = new List<EventReward>(),
				EventLeaderboardRewardList = new List<EventLeaderboardReward>(),
				AchievementList = new List<AchievementDefinition>(),
				MessageTransportRules = new Dictionary<string, MessageTransportRule>(),
				AffinityRelationshipList = new List<AffinityRelationship>(),
				Interactives = new Dictionary<string, Interactive>(),
				Destructibles = new Dictionary<string, Destructible>(),
				LootList = new List<Loot>(),
				BlurbImageList = new List<BlurbImageAsset>(),
				CharacterDefaults = new Dictionary<string, CharacterDefault>(),
				SuitAdvertisingStats = new Dictionary<string, SuitAdvertisingStats>(),
				NumericalSettings = new Dictionary<string, double>(),
				StringSettings = new Dictionary<string, string>(),
				ArraySettings = new Dictionary<string, List<string>>(),
				MissionVolumeList = new List<MissionVolume>(),
			};

			for (int c = 0; c < characterIds.Length; c++)
			{
				string id = characterIds[c];
				List<string> skills = new List<string>();
				for (int s = 1; s <= 3; s++)
				{
					Skill skill = new Skill
					{
						SkillId = id + "_skill" + s + "_lv1", KnockbackDistance = 0, ReadyTime = 100 * s, ActivationTime = 200,
						CastDuration = 300 * s, StepInDistance = 0, DamageMultiplier = s, EffectType = EffectType.None, EffectDuration = 0,
						EffectRadius = s, EffectOffset = 0, EffectDistance = 2 * s, CooldownTime = 2000 * (s - 1), TargetRadius = s,
						TargetOffset = 0, TargetDistance = 4 * s, ModelAnim = "attack" + s, FollowthroughDistance = 0, FollowthroughSpeed = 1,
						TargetType = TargetType.Enemy, EffectValue = 0, PersistType = PersistType.Normal,
					};
					m.Skills[skill.SkillId] = skill;
					skills.Add(skill.SkillId);
				}
				m.Characters[id] = new Character
				{
					CharacterId = id, CharacterClass = classes[c], CharacterType = CharacterType.Hero, Affinity = (DamageAffinity)(c + 1),
					BaseDamage = 10 + 5 * c, BaseStamina = 100 - 10 * c, Speed = 4 + c, KnockbackResistance = 0.1 * c,
					AutoAttackSkills = new List<string> { skills[0] }, DodgeSkill = skills[1],
				};
				for (int k = 1; k <= 2; k++)
				{
					CharacterSkin skin = new CharacterSkin(id + k, id, "Heroes/" + id + k, (Rarity)k, 0.5, EnemyTargetType.Enemy, skills);
					skin.ModelAsset = "Heroes/" + id + k + "/" + id + k;
					skin.IconSprite = skin.SkinId + "_icon";
					m.Skins[skin.SkinId] = skin;
				}
				m.CharacterDefaults[id] = new CharacterDefault
				{
					CharacterId = id, ActiveSkillIds = new List<string> { skills[2] }, Skills = new List<string>(skills),
				};
			}

			string[] planetIds = { "rocky", "frozen" }, planetNames = { "Rocky", "Frozen" }, planetDescriptions = { "A planet of rock.", "A planet of ice." };
			for (int p = 0; p < planetIds.Length; p++)
			{
				string planet = planetIds[p];
				m.Planets[planet] = new Planet
				{
					PlanetName = planet, Name = planetNames[p], Description = planetDescriptions[p],
					IconAtlas = "Planets", IconSprite = planet, PreferCharacterClass = classes[p],
				};
				for (int i = 1; i <= 2; i++)
				{
					Mission mission = new Mission
					{
						MissionId = planet + "_mission" + i, PlanetId = planet, Name = planet + "_mission" + i + "_name",
						WaveGroupId = planet + "_waves" + i, SpawnGroupId = planet + "_spawns", MapId = planet + "_map", Path = "Missions/" + planet,
						Sprite = planet + "_mission" + i, MaximumBots = 0,
					};
					m.Missions[mission.MissionId] = mission;
				}
			}

			// The tutorial's first mission (CinemaManager.FirstFtueMissionId), on a planet of its own
			// that no season lists.
			m.Missions["ftue_m01"] = new Mission
			{
				MissionId = "ftue_m01", PlanetId = "tutorial", Name = "ftue_m01_name", WaveGroupId = "ftue_waves1", SpawnGroupId = "ftue_spawns",
				MapId = "ftue_map", Path = "Missions/tutorial", Sprite = "ftue_m01", MaximumBots = 0,
			};

			m.Currencies[DataModelConstants.Iso8] = new Currency { CurrencyId = DataModelConstants.Iso8, IconAtlas = "Currency", IconSprite = "iso8" };
			m.Currencies[DataModelConstants.Asc] = new Currency { CurrencyId = DataModelConstants.Asc, IconAtlas = "Currency", IconSprite = "asc" };
			m.Currencies[DataModelConstants.BattleEnergy] = new Currency
			{
				CurrencyId = DataModelConstants.BattleEnergy, IconAtlas = "Currency", IconSprite = "be", MaxRecharge = 10, RechargeRate = 300,
			};

			for (int level = 1; level <= 5; level++)
			{
				m.LevelList.Add(new LevelEntry { Level = level, XpMax = 100 * level * level, PlayerDmgGrowth = 1, PlayerStamGrowth = 1, EnemyDmgGrowth = 1, EnemyStamGrowth = 1 });
			}
			foreach (Rarity rarity in Enum.GetValues(typeof(Rarity)))
			{
				m.RarityList.Add(new RarityEntry { Rarity = rarity, MaxLevel = 5 });
			}
			// The season boosts three suits: one that a new player wears in the squad, a second suit
			// of a starting hero, and one of another hero; each says where it is had.
			m.Seasons["default"] = new Season
			{
				SeasonId = "default", StartTime = 0, EndTime = endOfTime, PlanetIds = new List<string>(planetIds),
				BoostSkins = new List<string> { "striker1", "guardian2", "scout2" }, EventURL = "https://example.com/events/default",
				BoostSkinsMessageType = new List<BoostSkinsMessageTypes> { BoostSkinsMessageTypes.generic, BoostSkinsMessageTypes.gachaPremium, BoostSkinsMessageTypes.eventPrizes },
			};
			m.Tiers["bronze"] = new Tier { TierId = "bronze", TierName = "Bronze", TierRank = 1 };
			for (int day = 1; day <= 5; day++)
			{
				m.DailyLoginBonuses[day.ToString()] = new DailyLoginBonus(day.ToString(), RewardType.Currency, day == 5 ? DataModelConstants.Asc : DataModelConstants.Iso8, day == 5 ? 10 : 100 * day);
			}
			m.AchievementList.Add(new AchievementDefinition
			{
				AchievementId = "first_wins", GroupId = "wins", TrackedStat = "wins", Value = 1,
				RewardType = AchievementRewardType.CURRENCY, RewardId = DataModelConstants.Asc, RewardValue = 5,
			});
			m.Gacha["basic"] = new Gacha { GachaId = "basic", DisplayOrder = 1, EndAt = endOfTime };

			m.NumericalSettings["assetsVersion"] = version;
			// Mission play starts the game port's datagram channel, and the player's intents go over it.
			m.NumericalSettings["useUdpTransport"] = 1;
			m.MessageTransportRules["PlayerIntent"] = new MessageTransportRule("PlayerIntent", ChannelType.RouteLocal, ChannelType.RouteLocal);
			m.NumericalSettings["gamerTagMinLength"] = 3;
			m.NumericalSettings["gamerTagMaxLength"] = 16;
			m.NumericalSettings["squadSize"] = 3;
			m.NumericalSettings["startingCurrency_" + DataModelConstants.Iso8] = 500;
			m.NumericalSettings["startingCurrency_" + DataModelConstants.Asc] = 20;
			m.NumericalSettings["startingCurrency_" + DataModelConstants.BattleEnergy] = 10;
			// The intro movie shows until the player has seen this version of it.
			m.NumericalSettings["introMovieVersion"] = 1;
			m.NumericalSettings["freeGachaCooldown"] = 4 * 3600;
			m.NumericalSettings["gachaSmallCost"] = 10;
			m.NumericalSettings["gachaLargeCost"] = 90;
			m.NumericalSettings["warmupDelay"] = warmupDelay;
			m.StringSettings["minimumClientVersion"] = m.StringSettings["minimumClientVersionAndroid"] = minimumClientVersion;
			// The loading screen shows one of its tips, each with a picture.
			for (int b = 0; b < blurbs.GetLength(0); b++)
			{
				m.BlurbImageList.Add(new BlurbImageAsset(b, "Blurbs/blurb" + b, "blurb" + b));
			}
			m.NumericalSettings["numBlurbs"] = m.BlurbImageList.Count;
			// The rate-us prompt shows on the planet screen once this many plays were counted; its
			// answers open these pages.
			m.NumericalSettings["rateUsTriggerCount"] = 3;
			m.StringSettings["rateUsLinkAndroid"] = "https://example.com/rate/android";
			m.StringSettings["rateUsLinkiOS"] = "https://example.com/rate/ios";
			m.ArraySettings["sceneSearchPaths"] = new List<string> { "Assets/Asset Bundles/Scenes" };
			m.ArraySettings["defaultPlanets"] = new List<string>(planetIds);
			m.ArraySettings["startingSkins"] = new List<string> { "striker1", "guardian1", "scout1" };
			// The event bonus multiplier by the count of boosted suits in a squad, from none to four.
			m.ArraySettings["eventSuitBoost"] = new List<string> { "1", "2", "3", "4", "5" };
			MissionContent.AddTo(m);
			StoreContent.AddTo(m);
			EventContent.AddTo(m);
			return m;
		}
	}
}
