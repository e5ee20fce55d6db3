// Game server stand-in: the lobby's answers to the store (gacha offers and spins, item purchases),
// the team screen (skill upgrades, XP items) and the debug panel's profile rows, from the data model
// and the player's profile. What changes the profile is followed by the profile, as the lobby's
// other answers do; what the profile can't pay, or what names nothing, changes nothing.
using System;
using System.Collections.Generic;
using System.Linq;

using Thrift.Protocol;

using TaltaDor.Common;
using TaltaDor.DataModel;
using TaltaDor.Debug;
using TaltaDor.Gacha;
using TaltaDor.Profile;
using TaltaDor.XpRewards;

namespace GameServer
{
	public partial class LobbyPort
	{
		/// <summary>
		/// A basic gacha's option: one draw free or for the small price, ten for the large price.
		/// </summary>
		private OfferCurrencyOption BasicOption(BasicGachaType type)
		{
			bool large = type == BasicGachaType.largePaid;
			int cost = type == BasicGachaType.Free ? 0 : (int)model.NumericalSettings[large ? "gachaLargeCost" : "gachaSmallCost"];
			return new OfferCurrencyOption { CurrencyId = DataModelConstants.Asc, Cost = cost, NumGiven = large ? 10 : 1 };
		}

		/// <summary>
		/// A premium offer's option: one draw for the offer's price.
		/// </summary>
		private OfferCurrencyOption PremiumOption(GachaOffer offer)
		{
			return new OfferCurrencyOption { CurrencyId = DataModelConstants.Asc, Cost = (int)model.NumericalSettings["gachaOfferCost_" + offer.GachaOfferId], NumGiven = 1 };
		}

		/// <summary>
		/// A gacha with offers in the data model is a premium one.
		/// </summary>
		private bool IsPremium(Gacha gacha)
		{
			return model.GachaOffers.Values.Any(it => it.GachaId == gacha.GachaId);
		}

		/// <summary>
		/// The offer of a premium gacha that the player is at: the one after the last one spun, or
		/// the first.
		/// </summary>
		private GachaOffer CurrentOffer(Player player, string gachaId)
		{
			string offerId;
			return player.premiumSteps.TryGetValue(gachaId, out offerId) ? model.GachaOffers[offerId]
				: model.GachaOffers.Values.First(it => it.GachaId == gachaId && it.StartItem == FirstGachaOffer.TRUE);
		}

		private List<GachaBucket> Buckets(string gachaId)
		{
			return model.GachaBuckets.Values.Where(it => it.GachaBucketId.StartsWith(gachaId + "_")).ToList();
		}

		private PremiumGachaOffer PremiumOffer(Player player, Gacha gacha)
		{
			GachaOffer offer = CurrentOffer(player, gacha.GachaId);
			GeneralOfferDisplay basics = new GeneralOfferDisplay
			{
				GachaId = gacha.GachaId, PrefabAsset = "Store/" + gacha.GachaId, Title = "gacha_" + gacha.GachaId + "_title",
				Description = "gacha_" + gacha.GachaId + "_description", Skins = new List<string>(), SkinsAndSkills = new Dictionary<string, List<string>>(),
			};
			foreach (GachaBucket bucket in Buckets(gacha.GachaId).Where(it => it.ProductType == "Skin"))
			{
				basics.Skins.AddRange(bucket.ProductIds);
				bucket.ProductIds.ForEach(it => basics.SkinsAndSkills[it] = model.Skins[it].SkillIds);
			}
			PremiumGachaOffer result = new PremiumGachaOffer { OfferId = offer.GachaOfferId, Basics = basics, CcyOption = PremiumOption(offer), IsActive = true };
			if (offer.NextOfferId != null)
			{
				result.NextOfferId = offer.NextOfferId;
			}
			return result;
		}

		private void Spin(Connection c, Player player, SpinGacha request)
		{
			Gacha gacha;
			DateTime last;
			bool free = request.GachaType == BasicGachaType.Free;
			OfferCurrencyOption option = BasicOption(request.GachaType);
			// Charged last, when nothing else refuses the spin.
			if (!model.Gacha.TryGetValue(request.GachaId, out gacha) || IsPremium(gacha)
				|| free && player.lastFreeSpin.TryGetValue(gacha.GachaId, out last) && last.AddSeconds(model.NumericalSettings["freeGachaCooldown"]) > DateTime.Now
				|| !Charge(player.profile, option.CurrencyId, option.Cost))
			{
				c.Send(new GachaRewards(false, new List<Reward>()));
				return;
			}
			if (free)
			{
				player.lastFreeSpin[gacha.GachaId] = DateTime.Now;
			}
			List<Reward> rewards = Draw(player.profile, gacha.GachaId, option.NumGiven, null);
			c.Send(player.profile);
			c.Send(new GachaRewards(true, rewards));
		}

		/// <summary>
		/// The player's current offer of its gacha, for its price; the player moves on to the next
		/// offer, and the offer's guarantee adds a draw from its bucket.
		/// </summary>
		private void SpinPremium(Connection c, Player player, SpinPremiumGacha request)
		{
			GachaOffer offer;
			if (!model.GachaOffers.TryGetValue(request.OfferId, out offer) || CurrentOffer(player, offer.GachaId) != offer
				|| !Charge(player.profile, DataModelConstants.Asc, PremiumOption(offer).Cost))
			{
				c.Send(new GachaRewards(false, new List<Reward>()));
				return;
			}
			if (offer.NextOfferId != null)
			{
				player.premiumSteps[offer.GachaId] = offer.NextOfferId;
			}
			GachaGuarantee guarantee;
			model.GachaGuarantee.TryGetValue(offer.GachaOfferId, out guarantee);
			List<Reward> rewards = Draw(player.profile, offer.GachaId, PremiumOption(offer).NumGiven, guarantee);
			c.Send(player.profile);
			c.Send(new GachaRewards(true, rewards));
		}

		/// <summary>
		/// count draws, each from one of the gacha's buckets at random, and one from the guarantee's
		/// bucket; each is added to the profile.
		/// </summary>
		private List<Reward> Draw(Profile profile, string gachaId, int count, GachaGuarantee guarantee)
		{
			List<GachaBucket> buckets = Buckets(gachaId);
			List<Reward> rewards = new List<Reward>();
			for (int i = 0; i < count; i++)
			{
				rewards.Add(Draw(profile, buckets[Random.Shared.Next(buckets.Count)]));
			}
			if (guarantee != null)
			{
				rewards.Add(Draw(profile, model.GachaBuckets[guarantee.GachaBucketId]));
			}
			return rewards;
		}

		/// <summary>
		/// One of the bucket's products at random: an amount of its currency, or a suit, which brings
		/// a new character, adds a suit to one, or, as a duplicate, turns into ISO-8.
		/// </summary>
		private Reward Draw(Profile profile, GachaBucket bucket)
		{
			string product = bucket.ProductIds[Random.Shared.Next(bucket.ProductIds.Count)];
			if (bucket.ProductType != "Skin")
			{
				Grant(profile, true, bucket.ProductType, int.Parse(product));
				return new Reward(RewardType.Currency, bucket.ProductType, int.Parse(product)) { Situation = new List<RewardSituation>() };
			}
			CharacterSkin skin = model.Skins[product];
			Reward reward = new Reward(RewardType.Suit, skin.SkinId, 1);
			CharacterState state;
			if (!profile.Characters.TryGetValue(skin.CharacterId, out state))
			{
				state = profile.Characters[skin.CharacterId] = DefaultState(skin);
				reward.Situation = new List<RewardSituation> { RewardSituation.NewChar };
			}
			else if (state.Skins.Contains(skin.SkinId))
			{
				reward.RewardValue = (int)model.NumericalSettings["gachaDuplicateIso8"];
				Grant(profile, true, DataModelConstants.Iso8, reward.RewardValue);
				state.DuplicateSkins++;
				reward.Situation = new List<RewardSituation> { RewardSituation.ConvertedToISO8 };
			}
			else
			{
				bool higher = skin.Rarity > state.Skins.Max(it => model.Skins[it].Rarity);
				reward.Situation = new List<RewardSituation> { higher ? RewardSituation.NewSuitHigherRarity : RewardSituation.NewSuitLowerRarity };
				state.Skins.Add(skin.SkinId);
			}
			// The character as this reward left it (later draws may change it).
			reward.CharacterState = state.Copy();
			reward.CharacterState.Skins = new List<string>(state.Skins);
			return reward;
		}

		/// <summary>
		/// Takes the amount from the profile's balance of the currency, if that covers it.
		/// </summary>
		private static bool Charge(Profile profile, string currencyId, int amount)
		{
			CurrencyValue value;
			if (!profile.Currencies.TryGetValue(currencyId, out value) || value.Value < amount)
			{
				return false;
			}
			value.Value -= amount;
			value.LastUpdate = GamePort.Now();
			return true;
		}

		private static void AddRefills(Profile profile, string currencyId, int amount)
		{
			CurrencyValue value;
			if (profile.Currencies.TryGetValue(currencyId, out value))
			{
				value.Refills += amount;
			}
		}

		/// <summary>
		/// Amount times the store item, for its price in its currency (ASC when it names none, as
		/// the store shows it); a currency item is refills of its currency.
		/// </summary>
		private void PurchaseItem(Connection c, Profile profile, PurchaseStoreItemRequest request)
		{
			StoreItem item;
			if (!model.StoreItems.TryGetValue(request.StoreItemId, out item) || request.Amount <= 0
				|| !Charge(profile, string.IsNullOrEmpty(item.CostId) ? DataModelConstants.Asc : item.CostId, item.Value * request.Amount))
			{
				Server.Log("lobby: {0} refused", request);
				return;
			}
			CurrencyItem currencyItem;
			if (item.RewardType == RewardType.CurrencyItem && model.CurrencyItems.TryGetValue(item.RewardId, out currencyItem))
			{
				AddRefills(profile, currencyItem.CurrencyId, item.RewardValue * request.Amount);
			}
			else
			{
				Grant(profile, item.RewardType == RewardType.Currency, item.RewardId, item.RewardValue * request.Amount);
			}
			c.Send(profile);
		}

		/// <summary>
		/// The character's skill of the asked progression goes one level up, for the ISO-8 price
		/// that the data model gives its level.
		/// </summary>
		private void PurchaseSkillLevel(Connection c, Profile profile, PurchaseCharacterSkillLevelRequest request)
		{
			SkillUpgrade upgrade = model.SkillUpgradeList.Find(it => it.FeederSkillId == request.SkillId);
			CharacterState state;
			string owned = upgrade != null && profile.Characters.TryGetValue(request.CharacterId, out state)
				? state.Skills.Find(upgrade.SkillProgression.Contains) : null;
			int level = owned == null ? 0 : upgrade.SkillProgression.IndexOf(owned) + 1;
			if (level == 0 || level >= upgrade.SkillProgression.Count || !Charge(profile, DataModelConstants.Iso8, upgrade.Iso8Cost[level]))
			{
				c.Send(new PurchaseCharacterSkillLevelResponse { Success = false });
				return;
			}
			state = profile.Characters[request.CharacterId];
			string next = upgrade.SkillProgression[level];
			state.Skills[state.Skills.IndexOf(owned)] = next;
			int active = state.ActiveSkillIds.IndexOf(owned);
			if (active >= 0)
			{
				state.ActiveSkillIds[active] = next;
			}
			c.Send(new PurchaseCharacterSkillLevelResponse { Success = true, Character = state });
			c.Send(profile);
		}

		/// <summary>
		/// One of the player's XP items of the character's class goes into its experience, below
		/// its max level.
		/// </summary>
		private void SpendXpItem(Connection c, Profile profile, XpCharItemsSpend request)
		{
			CharacterXpItem item;
			CharacterState state;
			int held;
			if (!model.CharacterXpItems.TryGetValue(request.XpItemId, out item) || !profile.Characters.TryGetValue(request.CharacterId, out state)
				|| model.Characters[request.CharacterId].CharacterClass != item.CharacterClass || state.Level >= state.MaxLevel
				|| !profile.XpCharItems.TryGetValue(item.XpItemId, out held) || held <= 0)
			{
				c.Send(new XpCharItemsSpendResult { Success = false, Error = "xp_item_spend_fail" });
				return;
			}
			profile.XpCharItems[item.XpItemId] = held - 1;
			state.Experience += item.Amt;
			SetLevel(state);
			c.Send(profile);
			c.Send(new XpCharItemsSpendResult { Success = true, XpRewarded = item.Amt });
		}

		/// <summary>
		/// A character as the data model's defaults give it, in the suit: its max level is the suit
		/// rarity's, its level the first.
		/// </summary>
		private CharacterState DefaultState(CharacterSkin skin)
		{
			CharacterDefault defaults = model.CharacterDefaults[skin.CharacterId];
			CharacterState state = new CharacterState(skin.CharacterId, skin.SkinId, new List<string>(defaults.ActiveSkillIds))
			{
				Skins = new List<string> { skin.SkinId }, Skills = new List<string>(defaults.Skills), Experience = 0,
				MaxLevel = model.RarityList.Find(it => it.Rarity == skin.Rarity).MaxLevel, Stats = new Dictionary<DisplayedCharacterStat, double>(),
			};
			SetLevel(state);
			return state;
		}

		/// <summary>
		/// The level of the character's experience in the data model's levels (the first whose
		/// XpMax is above it, or the last), up to its max level.
		/// </summary>
		private void SetLevel(CharacterState state)
		{
			LevelEntry entry = model.LevelList.Find(it => state.Experience < it.XpMax) ?? model.LevelList[model.LevelList.Count - 1];
			state.Stats[DisplayedCharacterStat.Level] = Math.Min(entry.Level, state.MaxLevel);
		}

		/// <summary>
		/// The debug panel's rows that change the profile, each as its name says ("BE Refill
		/// replenish", "Increase Mission Mastery", "Add N Levels", "Add" and "Reset" a character),
		/// "Next Login Bonus", which makes the next login bonus due now, and "Reset Account", which
		/// makes the player a new one for the next start (the row asks for a restart).
		/// </summary>
		private void DebugRequest(Connection c, Player player, TBase message)
		{
			Profile profile = player.profile;
			switch (message)
			{
				case CurrencyCreditRefillRequest request:
					AddRefills(profile, request.CurrencyId, request.Amount);
					break;
				case AdvanceMissionMasteryLevelRequest request:
					profile.MissionMasteryLevel++;
					break;
				case ForceCharacterLevel request:
					CharacterState state;
					if (profile.Characters.TryGetValue(request.CharacterId, out state))
					{
						LevelEntry start = model.LevelList.Find(it => it.Level == Math.Min(state.Level + request.Levels, state.MaxLevel) - 1);
						state.Experience = Math.Max(state.Experience, start == null ? 0 : start.XpMax);
						SetLevel(state);
					}
					break;
				case AddCharacterDefaults request:
					foreach (string id in request.CharacterIds.Where(it => model.CharacterDefaults.ContainsKey(it) && !profile.Characters.ContainsKey(it)))
					{
						profile.Characters[id] = DefaultState(FirstSkin(id));
					}
					break;
				case ResetCharacterDefaults request:
					foreach (string id in request.CharacterIds.Where(it => model.CharacterDefaults.ContainsKey(it) && profile.Characters.ContainsKey(it)))
					{
						profile.Characters[id] = DefaultState(FirstSkin(id));
					}
					break;
				case ResetLoginBonusTimeRequest request:
					player.lastLoginBonus = DateTime.MinValue;
					return;
				case ForceResetAccount request:
					lock (players)
					{
						players[c.playerId] = new Player { profile = NewProfile(c.playerId), joins = player.joins };
					}
					return;
			}
			c.Send(profile);
		}

		private CharacterSkin FirstSkin(string characterId)
		{
			return model.Skins.Values.Where(it => it.CharacterId == characterId).OrderBy(it => it.Rarity).First();
		}
	}
}
