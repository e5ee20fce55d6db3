// Game server stand-in: the lobby port. It keeps a profile per player (made from the data model's
// starting skins, character defaults and starting currencies, with a welcome gift, on the first
// join) and answers the boot's and the screens' requests from each request and that profile.
// Parties are in LobbyParty, a mission's battle energy and rewards in LobbyMission.
using System;
using System.Collections.Generic;

using Thrift.Protocol;

using TaltaDor.Clock;
using TaltaDor.DailyLoginBonus;
using TaltaDor.DataModel;
using TaltaDor.Division;
using TaltaDor.FriendsMatchmaking;
using TaltaDor.Gacha;
using TaltaDor.Lobby;
using TaltaDor.Matchmaking;
using TaltaDor.Profile;
using TaltaDor.XpRewards;

namespace GameServer
{
	public partial class LobbyPort
	{
		private class Player
		{
			public Profile profile;
			public int joins;
			public int logins;
			public DateTime lastLoginBonus;
			public Dictionary<string, DateTime> lastFreeSpin = new Dictionary<string, DateTime>();
			// The offer that the player is at in each premium gacha, once it has spun one.
			public Dictionary<string, string> premiumSteps = new Dictionary<string, string>();
		}

		private readonly Server server;
		private readonly Model model;
		private readonly Dictionary<long, Player> players = new Dictionary<long, Player>();
		private readonly List<Connection> connections = new List<Connection>();
		private long nextGameId = 1;

		public LobbyPort(Server server)
		{
			this.server = server;
			model = server.content.model;
		}

		/// <summary>
		/// How often the player has joined the lobby.
		/// </summary>
		public int JoinCount(long playerId)
		{
			lock (players)
			{
				Player player;
				return players.TryGetValue(playerId, out player) ? player.joins : 0;
			}
		}

		public void Serve(Connection connection)
		{
			lock (connections)
			{
				connections.Add(connection);
			}
			TBase message;
			while (connection.Receive(out message))
			{
				if (message == null)
				{
					Server.Log("lobby: unknown message from player {0}", connection.playerId);
					continue;
				}
				try
				{
					Handle(connection, message);
				}
				catch (Exception e)
				{
					Server.Log("lobby: {0} from player {1} failed: {2}", message.GetType().Name, connection.playerId, e);
				}
			}
			lock (connections)
			{
				connections.Remove(connection);
			}
			connection.Close();
			Server.Log("lobby: player {0} left", connection.playerId);
		}

		/// <summary>
		/// Drops every lobby connection, as a server that goes away would.
		/// </summary>
		public void CloseAll()
		{
			lock (connections)
			{
				foreach (Connection connection in connections)
				{
					connection.Close();
				}
			}
		}

		private void Handle(Connection c, TBase message)
		{
			if (message is JoinLobbyRequest)
			{
				Join(c, (JoinLobbyRequest)message);
				return;
			}
			if (message is HeartbeatRequest)
			{
				c.Send(new HeartbeatResponse { ClientTime = ((HeartbeatRequest)message).ClientTime, ServerTime = GamePort.Now() });
				return;
			}
			Player player;
			lock (players)
			{
				players.TryGetValue(c.playerId, out player);
			}
			if (player == null)
			{
				Server.Log("lobby: {0} before a join, dropped", message.GetType().Name);
				return;
			}
			lock (player)
			{
				Handle(c, player, message);
			}
		}

		private void Handle(Connection c, Player player, TBase message)
		{
			Profile profile = player.profile;
			switch (message)
			{
				case ProfileSubscriptionRequest request:
					Profile asked = ProfileOf(request.PlayerId == 0 ? c.playerId : request.PlayerId);
					c.Send(new ProfileSubscriptionResponse { Success = asked != null, Profile = asked });
					break;
				case SetSquadRequest request:
					c.Send(new SetSquadResponse { Success = SetSquad(profile, request.Squad), Profile = profile });
					break;
				case UpdateCharacterRequest request:
					List<CharacterState> updated = UpdateCharacters(profile, request.Characters);
					c.Send(new UpdateCharacterResponse { Success = updated != null, Characters = updated ?? new List<CharacterState>() });
					break;
				case MatchmakingRequest request:
					Match(new List<Connection> { c }, request.PlanetId, null, planetBattleEnergy);
					break;
				case ForcedMatchRequest request:
					Match(new List<Connection> { c }, request.PlanetId, request.MissionId, request.Boost);
					break;
				case SinglePlayerMatch request:
					Match(new List<Connection> { c }, null, request.MissionId, 0);
					break;
				case CreateParty request:
					c.Send(new CreatePartyResponse { Success = CreateParty(c.playerId, profile, request.PlanetId) });
					break;
				case GetStatus request:
					c.Send(StatusOf(PartyOf(request.LeaderId, request.PlanetId, c.playerId)));
					break;
				case Invite request:
					c.Send(new InviteResponse { Success = Invite(c.playerId, request) });
					break;
				case AcceptInvite request:
					AcceptInvite(c, request);
					break;
				case DeclineInvite request:
					DeclineInvite(c.playerId, request);
					break;
				case LeaveParty request:
					LeaveParty(c.playerId, request);
					break;
				case StartGame request:
					StartGame(c, request);
					break;
				case GetStoreOffers request:
					c.Send(StoreOffers(player));
					break;
				case QueryLoginBonus request:
					c.Send(LoginBonus(player));
					break;
				case ClaimLoginBonusRequest request:
					LoginBonusResponse due = LoginBonus(player);
					if (due.Success)
					{
						DailyLoginBonus bonus = model.DailyLoginBonuses[due.LoginNumber.ToString()];
						Grant(profile, bonus.RewardType == RewardType.Currency, bonus.RewardId, bonus.RewardValue);
						player.logins++;
						player.lastLoginBonus = DateTime.Now;
						c.Send(profile);
					}
					else
					{
						c.Send(due);
					}
					break;
				case ClaimAchievementRewardRequest request:
					bool claimed = ClaimAchievement(profile, request.GroupId, request.AchievementId);
					if (claimed)
					{
						c.Send(profile);
					}
					c.Send(new ClaimAchievementRewardResponse { Success = claimed, Profile = profile });
					break;
				case GamerTagSetRequest request:
					GamerTagSetResponse tag = SetGamerTag(profile, request);
					c.Send(tag);
					if (tag.Success && !request.ValidateOnly)
					{
						c.Send(profile);
					}
					break;
				case ClearNotificationsRequest request:
					if (profile.Notifications != null)
					{
						foreach (string id in request.Ids)
						{
							profile.Notifications.Remove(id);
						}
					}
					c.Send(profile);
					break;
				case GetLeaderboardPageEntryRequest request:
					c.Send(LeaderboardEntry(request.PlayerId == 0 ? c.playerId : request.PlayerId));
					break;
				case TaltaDor.Debug.CurrencyCreditRequest request:
					Grant(profile, true, request.CurrencyId, request.Amount);
					c.Send(profile);
					break;
				case XpCharItemsRequest request:
					c.Send(new XpCharItemsResponse { XpItems = profile.XpCharItems ?? new Dictionary<string, int>() });
					break;
				case SpinGacha request:
					Spin(c, player, request);
					break;
				case SpinPremiumGacha request:
					SpinPremium(c, player, request);
					break;
				case PurchaseStoreItemRequest request:
					PurchaseItem(c, profile, request);
					break;
				case PurchaseCharacterSkillLevelRequest request:
					PurchaseSkillLevel(c, profile, request);
					break;
				case XpCharItemsSpend request:
					SpendXpItem(c, profile, request);
					break;
				case TaltaDor.Debug.CurrencyCreditRefillRequest _:
				case TaltaDor.Debug.AdvanceMissionMasteryLevelRequest _:
				case TaltaDor.Debug.ForceCharacterLevel _:
				case TaltaDor.Debug.AddCharacterDefaults _:
				case TaltaDor.Debug.ResetCharacterDefaults _:
				case TaltaDor.Debug.ResetLoginBonusTimeRequest _:
				case TaltaDor.Debug.ForceResetAccount _:
					DebugRequest(c, player, message);
					break;
				default:
					Server.Log("lobby: no answer to {0}", message);
					break;
			}
		}

		private void Join(Connection c, JoinLobbyRequest request)
		{
			bool success = request.PlayerId > 0 && !string.IsNullOrEmpty(request.Token);
			Server.Log("lobby: player {0} joins ({1} store): {2}", request.PlayerId, request.StoreType, success ? "accepted" : "refused");
			if (success)
			{
				c.playerId = request.PlayerId;
				lock (players)
				{
					if (!players.ContainsKey(request.PlayerId))
					{
						players[request.PlayerId] = new Player { profile = NewProfile(request.PlayerId) };
					}
					players[request.PlayerId].joins++;
				}
			}
			c.Send(new JoinLobbyResponse { Success = success });
			if (success)
			{
				c.Send(new AnnounceDataModel { Url = server.DataModelUrl, ServerVersion = "stand-in " + server.content.version });
			}
		}

		public Profile ProfileOf(long playerId)
		{
			lock (players)
			{
				Player player;
				return players.TryGetValue(playerId, out player) ? player.profile : null;
			}
		}

		private Profile NewProfile(long playerId)
		{
			Profile profile = new Profile
			{
				PlayerId = playerId, RegistrationDate = GamePort.Now() / 1000, Characters = new Dictionary<string, CharacterState>(),
				Squad = new List<string>(), Currencies = new Dictionary<string, CurrencyValue>(), EventPoints = 0, Handicap = 1,
				MissionMasteryLevel = 1, AchievementProgress = new List<string>(), TrackedStats = new Dictionary<string, int>(),
				Notifications = new Dictionary<string, Notification>(), MissionProgress = new Dictionary<string, MissionProgress>(),
				XpCharItems = new Dictionary<string, int>(),
				DivisionInfo = new DivisionInfo { SeasonId = "default", TierId = "bronze", DivisionId = "bronze-1" },
			};
			List<string> open = model.ArraySettings["defaultPlanets"];
			foreach (string planet in model.Seasons["default"].PlanetIds)
			{
				MissionUnlock unlock = model.GetMissionUnlockFor(model.Seasons["default"], 1, planet);
				profile.MissionProgress[planet] = new MissionProgress
				{
					PlanetId = planet, SeasonId = "default", MasteryLevel = 1, PlayerWins = 0, WinsRequired = unlock.WinsRequired,
					Locked = !open.Contains(planet), IsBossPlanet = planet == unlock.BossPlanetId, EpMultiplier = unlock.EpMultiplier,
				};
			}
			foreach (string skinId in model.ArraySettings["startingSkins"])
			{
				CharacterSkin skin = model.Skins[skinId];
				profile.Characters[skin.CharacterId] = DefaultState(skin);
				if (profile.Squad.Count < model.NumericalSettings["squadSize"])
				{
					profile.Squad.Add(skin.CharacterId);
				}
			}
			foreach (string currency in model.Currencies.Keys)
			{
				double start;
				model.NumericalSettings.TryGetValue("startingCurrency_" + currency, out start);
				profile.Currencies[currency] = new CurrencyValue { CurrencyId = currency, Value = (int)start, LastUpdate = GamePort.Now() };
			}
			foreach (string item in model.CharacterXpItems.Keys)
			{
				profile.XpCharItems[item] = (int)model.NumericalSettings["startingXpItems"];
			}
			// A welcome gift in the inbox, granted with it: the inbox only reports it.
			Notification gift = new Notification("welcome_gift", GamePort.Now()) { Reward = new Reward(RewardType.Currency, DataModelConstants.Asc, 10) };
			profile.Notifications["welcome"] = gift;
			Grant(profile, true, gift.Reward.RewardId, gift.Reward.RewardValue);
			return profile;
		}

		/// <summary>
		/// A squad is one to squadSize characters that the player has, each once.
		/// </summary>
		private bool SetSquad(Profile profile, List<string> squad)
		{
			if (squad.Count == 0 || squad.Count > model.NumericalSettings["squadSize"] || new HashSet<string>(squad).Count != squad.Count
				|| !squad.TrueForAll(profile.Characters.ContainsKey))
			{
				return false;
			}
			profile.Squad = new List<string>(squad);
			return true;
		}

		/// <summary>
		/// Each character's active skin and skills change to the ones asked for, if the player has
		/// them all; null (and nothing changes) otherwise.
		/// </summary>
		private List<CharacterState> UpdateCharacters(Profile profile, List<CharacterState> asked)
		{
			foreach (CharacterState state in asked)
			{
				CharacterState owned;
				if (!profile.Characters.TryGetValue(state.CharacterId, out owned) || !owned.Skins.Contains(state.ActiveSkinId)
					|| !state.ActiveSkillIds.TrueForAll(owned.Skills.Contains))
				{
					return null;
				}
			}
			List<CharacterState> updated = new List<CharacterState>();
			foreach (CharacterState state in asked)
			{
				CharacterState owned = profile.Characters[state.CharacterId];
				owned.ActiveSkinId = state.ActiveSkinId;
				owned.ActiveSkillIds = new List<string>(state.ActiveSkillIds);
				updated.Add(owned);
			}
			return updated;
		}

		/// <summary>
		/// The asked mission, or else the planet's mission after the ones the first player has won
		/// there; each player who can pay the battle energy is in the match, which waits on the game
		/// port for their squads.
		/// </summary>
		private void Match(List<Connection> party, string planetId, string missionId, int battleEnergy)
		{
			Profile profile = ProfileOf(party[0].playerId);
			Mission mission = null;
			if (missionId != null)
			{
				model.Missions.TryGetValue(missionId, out mission);
				if (mission != null && planetId != null && mission.PlanetId != planetId)
				{
					mission = null;
				}
			}
			else
			{
				List<Mission> onPlanet = new List<Mission>(model.Missions.Values).FindAll(it => it.PlanetId == planetId);
				onPlanet.Sort((x, y) => string.CompareOrdinal(x.MissionId, y.MissionId));
				MissionProgress progress = null;
				if (profile.MissionProgress != null)
				{
					profile.MissionProgress.TryGetValue(planetId, out progress);
				}
				mission = onPlanet.Count == 0 ? null : onPlanet[(progress == null ? 0 : progress.PlayerWins) % onPlanet.Count];
			}

			List<Connection> matched = party.FindAll(c => mission != null && SpendBattleEnergy(c.playerId, battleEnergy));
			foreach (Connection c in party)
			{
				c.Send(new MatchmakingResponse { Success = matched.Contains(c) });
			}
			if (matched.Count == 0)
			{
				return;
			}
			MatchResult match = new MatchResult
			{
				Success = true, Token = Guid.NewGuid().ToString("N"), ServerAddress = Server.host, MissionId = mission.MissionId,
				MissionLevel = profile.MissionMasteryLevel, Players = new List<long>(),
				Squads = new Dictionary<long, List<CharacterState>>(), Names = new Dictionary<long, string>(),
			};
			foreach (Connection c in matched)
			{
				Profile player = ProfileOf(c.playerId);
				match.Players.Add(player.PlayerId);
				match.Squads[player.PlayerId] = player.Squad.ConvertAll(id => player.Characters[id]);
				match.Names[player.PlayerId] = player.GamerTag ?? string.Empty;
			}
			lock (server.matches)
			{
				match.GameId = nextGameId++;
				server.matches[match.GameId] = match;
			}
			Server.Log("lobby: players {0} matched to {1}, game {2}", string.Join(", ", match.Players), mission.MissionId, match.GameId);
			matched.ForEach(c => c.Send(match));
		}

		private StoreOffersResponse StoreOffers(Player player)
		{
			List<Gacha> gachas = new List<Gacha>(model.Gacha.Values);
			gachas.Sort((x, y) => x.DisplayOrder.CompareTo(y.DisplayOrder));
			StoreOffersResponse response = new StoreOffersResponse { Success = true, BasicOffers = new List<BasicGachaOffer>(), PremiumOffers = new List<PremiumGachaOffer>(), GachaTimeLeft = new Dictionary<string, long>() };
			foreach (Gacha gacha in gachas)
			{
				response.GachaTimeLeft[gacha.GachaId] = gacha.EndAt - GamePort.Now();
				if (IsPremium(gacha))
				{
					response.PremiumOffers.Add(PremiumOffer(player, gacha));
					continue;
				}
				DateTime last;
				long wait = player.lastFreeSpin.TryGetValue(gacha.GachaId, out last)
					? Math.Max(0, (long)(last.AddSeconds(model.NumericalSettings["freeGachaCooldown"]) - DateTime.Now).TotalSeconds) : 0;
				response.BasicOffers.Add(new BasicGachaOffer
				{
					Basics = new GeneralOfferDisplay
					{
						GachaId = gacha.GachaId, PrefabAsset = "Store/" + gacha.GachaId, Title = "gacha_" + gacha.GachaId + "_title",
						Description = "gacha_" + gacha.GachaId + "_description", Skins = new List<string>(model.Skins.Keys),
					},
					FreeAvailable = wait > 0 ? GamePort.Now() + wait * 1000 : 0,
					SmallOption = BasicOption(BasicGachaType.smallPaid), LargeOption = BasicOption(BasicGachaType.largePaid),
				});
			}
			return response;
		}

		/// <summary>
		/// One bonus a day, the days counting through the data model's bonuses.
		/// </summary>
		private LoginBonusResponse LoginBonus(Player player)
		{
			if (player.lastLoginBonus.Date == DateTime.Now.Date)
			{
				return new LoginBonusResponse { Success = false, LoginNumber = player.logins, Loc_message = "login_bonus_none" };
			}
			return new LoginBonusResponse { Success = true, LoginNumber = player.logins % model.DailyLoginBonuses.Count + 1 };
		}

		private void Grant(Profile profile, bool currency, string id, int amount)
		{
			CurrencyValue value;
			if (currency && profile.Currencies.TryGetValue(id, out value))
			{
				value.Value += amount;
				value.LastUpdate = GamePort.Now();
			}
		}

		/// <summary>
		/// An achievement is claimed once, when its tracked stat has reached its value.
		/// </summary>
		private bool ClaimAchievement(Profile profile, string groupId, string achievementId)
		{
			AchievementDefinition achievement = model.AchievementList.Find(it => it.GroupId == groupId && it.AchievementId == achievementId);
			int reached;
			if (achievement == null || profile.AchievementProgress.Contains(achievementId)
				|| !profile.TrackedStats.TryGetValue(achievement.TrackedStat, out reached) || reached < achievement.Value)
			{
				return false;
			}
			Grant(profile, achievement.RewardType == AchievementRewardType.CURRENCY, achievement.RewardId, achievement.RewardValue);
			profile.AchievementProgress.Add(achievementId);
			return true;
		}

		/// <summary>
		/// A gamer tag is letters and digits, as long as the data model allows; with ValidateOnly
		/// it is only checked.
		/// </summary>
		private GamerTagSetResponse SetGamerTag(Profile profile, GamerTagSetRequest request)
		{
			int min = (int)model.NumericalSettings["gamerTagMinLength"], max = (int)model.NumericalSettings["gamerTagMaxLength"];
			string text = request.Text;
			if (text.Length < min)
			{
				return new GamerTagSetResponse { Success = false, MsgCode = "gamer_tag_too_short", MsgParameter = min.ToString() };
			}
			if (text.Length > max)
			{
				return new GamerTagSetResponse { Success = false, MsgCode = "gamer_tag_too_long", MsgParameter = max.ToString() };
			}
			if (!Array.TrueForAll(text.ToCharArray(), char.IsLetterOrDigit))
			{
				return new GamerTagSetResponse { Success = false, MsgCode = "gamer_tag_invalid" };
			}
			if (!request.ValidateOnly)
			{
				profile.GamerTag = text;
			}
			return new GamerTagSetResponse { Success = true, GamerTag = text };
		}

		/// <summary>
		/// The player's place among all players by event points.
		/// </summary>
		private GetLeaderboardPageEntryResponse LeaderboardEntry(long playerId)
		{
			Profile profile = ProfileOf(playerId);
			if (profile == null)
			{
				return new GetLeaderboardPageEntryResponse { Success = false };
			}
			int rank = 1;
			lock (players)
			{
				foreach (Player other in players.Values)
				{
					if (other.profile.EventPoints > profile.EventPoints)
					{
						rank++;
					}
				}
			}
			return new GetLeaderboardPageEntryResponse
			{
				Success = true,
				PageEntry = new LeaderboardPageEntry { Name = profile.GamerTag ?? playerId.ToString(), Rank = rank, Score = profile.EventPoints, PromotionStatus = PromotionStatus.None },
			};
		}
	}
}
