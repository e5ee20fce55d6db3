// Game server stand-in: what the store and the team screen add to the data model. A premium gacha
// (one offer) and a step-up gacha (two offers in a loop, the second guaranteeing a rare suit) beside
// the basic one; a gacha draws from the buckets named after it ("<gachaId>_..."), a bucket of suits
// or of amounts of the currency that its product type names. The offers' prices in ASC, the ISO-8
// that a duplicate suit turns into, battle energy refills in the item store, an XP item for each
// hero class (a new player has a few of each), two more levels of every hero skill with their ISO-8
// prices, and each skill's character.
using System.Collections.Generic;

using TaltaDor.DataModel;

namespace GameServer
{
	public static class StoreContent
	{
		public static void AddTo(Model m)
		{
			List<string> suits = new List<string>(), rareSuits = new List<string>();
			foreach (CharacterSkin skin in m.Skins.Values)
			{
				foreach (string skillId in skin.SkillIds)
				{
					m.Skills[skillId].ValidCharacterId = skin.CharacterId;
				}
				if (m.Characters[skin.CharacterId].CharacterType == CharacterType.Hero)
				{
					suits.Add(skin.SkinId);
					if (skin.Rarity > Rarity.R1)
					{
						rareSuits.Add(skin.SkinId);
					}
				}
			}

			long endAt = m.Gacha["basic"].EndAt;
			m.Gacha["premium"] = new Gacha { GachaId = "premium", DisplayOrder = 2, EndAt = endAt };
			m.Gacha["stepup"] = new Gacha { GachaId = "stepup", DisplayOrder = 3, EndAt = endAt };
			m.GachaOffers["premium_1"] = new GachaOffer { GachaOfferId = "premium_1", GachaId = "premium", StartItem = FirstGachaOffer.TRUE };
			m.GachaOffers["stepup_1"] = new GachaOffer { GachaOfferId = "stepup_1", GachaId = "stepup", NextOfferId = "stepup_2", StartItem = FirstGachaOffer.TRUE };
			m.GachaOffers["stepup_2"] = new GachaOffer { GachaOfferId = "stepup_2", GachaId = "stepup", NextOfferId = "stepup_1", StartItem = FirstGachaOffer.FALSE };
			m.GachaGuarantee["stepup_2"] = new GachaGuarantee { GachaBucketId = "bonus_rare_suits" };
			AddBucket(m, "basic_suits", "Skin", suits);
			AddBucket(m, "basic_iso8", DataModelConstants.Iso8, new List<string> { "50", "100" });
			AddBucket(m, "premium_suits", "Skin", rareSuits);
			AddBucket(m, "stepup_suits", "Skin", suits);
			AddBucket(m, "stepup_iso8", DataModelConstants.Iso8, new List<string> { "200" });
			AddBucket(m, "bonus_rare_suits", "Skin", rareSuits);
			m.NumericalSettings["gachaOfferCost_premium_1"] = 30;
			m.NumericalSettings["gachaOfferCost_stepup_1"] = 10;
			m.NumericalSettings["gachaOfferCost_stepup_2"] = 20;
			m.NumericalSettings["gachaDuplicateIso8"] = 50;

			m.CurrencyItems["be_refill"] = new CurrencyItem { CurrencyId = DataModelConstants.BattleEnergy, IconAtlas = "Currency", IconSprite = "be_refill" };
			int[] refills = { 1, 5, 10 }, prices = { 5, 20, 35 };
			for (int i = 0; i < refills.Length; i++)
			{
				string id = "be_refill_" + refills[i];
				m.StoreItems[id] = new StoreItem
				{
					ItemId = id, CostId = DataModelConstants.Asc, Value = prices[i], RewardType = RewardType.CurrencyItem, RewardId = "be_refill",
					RewardValue = refills[i], IconAtlas = "Currency", IconSprite = "be_refill",
				};
			}

			foreach (Character character in m.Characters.Values)
			{
				if (character.CharacterType == CharacterType.Hero)
				{
					string id = "xp_" + character.CharacterClass.ToString().ToLower();
					m.CharacterXpItems[id] = new CharacterXpItem { XpItemId = id, CharacterClass = character.CharacterClass, Amt = 150, IconAtlas = "Currency", IconSpriteName = id };
				}
			}
			m.NumericalSettings["startingXpItems"] = 3;

			// Levels 2 and 3 of each hero skill ("..._lv1"): stronger copies, for 100 and 200 ISO-8
			// (Iso8Cost is indexed by the level that the upgrade starts from).
			foreach (CharacterDefault defaults in m.CharacterDefaults.Values)
			{
				foreach (string first in defaults.Skills)
				{
					SkillUpgrade upgrade = new SkillUpgrade { FeederSkillId = first, SkillProgression = new List<string> { first }, Iso8Cost = new List<int> { 0 } };
					for (int level = 2; level <= 3; level++)
					{
						byte[] bytes;
						Skill skill;
						ThriftUtility.Save(m.Skills[first], "skill", out bytes, ThriftUtility.SecureMode.None);
						ThriftUtility.Load(bytes, "skill", out skill);
						skill.SkillId = first.Replace("_lv1", "_lv" + level);
						skill.DamageMultiplier *= 1 + 0.5 * (level - 1);
						m.Skills[skill.SkillId] = skill;
						upgrade.SkillProgression.Add(skill.SkillId);
						upgrade.Iso8Cost.Add(100 * (level - 1));
					}
					m.SkillUpgradeList.Add(upgrade);
				}
			}
		}

		private static void AddBucket(Model m, string id, string productType, List<string> productIds)
		{
			m.GachaBuckets[id] = new GachaBucket { GachaBucketId = id, ProductType = productType, ProductIds = productIds };
		}
	}
}
