// Game server stand-in: what mission play adds to the data model. Two enemies (each a character,
// its skin and its strike): drones, which the first default planet's missions send in a pair, and
// a boss, the brute, that fells a hero a blow, alone on the other planets. A map, a wave and a
// mode for every mission, which has no bots (the stand-in makes none). The planets' unlocks by
// mastery, the class advantages that scale damage, a bracket of event points by rank, the
// celebration time before the results, and the generic effects list that every skin needs for a
// mission to load (empty: there are no effects).
using System.Collections.Generic;

using TaltaDor.DataModel;

namespace GameServer
{
	public static class MissionContent
	{
		public static void AddTo(Model m)
		{
			AddEnemy(m, "drone", CharacterType.NormalEnemy, CharacterClass.Tactician, 4, 30, 2);
			AddEnemy(m, "brute", CharacterType.BossEnemy, CharacterClass.Bruiser, 200, 200, 3);
			foreach (CharacterSkin skin in m.Skins.Values)
			{
				if (skin.VfxGeneric == null)
				{
					skin.VfxGeneric = new List<string>();
				}
			}

			foreach (Mission mission in m.Missions.Values)
			{
				bool drones = mission.PlanetId == m.ArraySettings["defaultPlanets"][0];
				m.Maps[mission.MapId] = new MissionMap { MapAsset = mission.MapId };
				m.MissionWaveList.Add(new MissionWave(mission.WaveGroupId, mission.WaveGroupId + "_1", new List<string> { drones ? "drone1" : "brute1" },
					drones ? 2 : 1, 1, 0, "arena", SpawnType.Random, WaveType.EnemyWave));
				// The drones' missions are assaults, won when their wave is down; the brute's (the
				// tutorial's among them) are boss battles.
				mission.Mode = drones ? MissionMode.Assault : MissionMode.BossBattle;
				if (drones)
				{
					m.MissionTriggerList.Add(new MissionTrigger { WaveGroupId = mission.WaveGroupId, TargetType = TriggerTargetType.WinMission, TriggerValue = mission.WaveGroupId + "_1" });
				}
			}

			// At each of two mastery levels the default planets but the last, then the last as its
			// boss, each won three times; the planet screen lists them.
			List<string> planets = m.ArraySettings["defaultPlanets"];
			for (int mastery = 1; mastery <= 2; mastery++)
			{
				m.MissionUnlocks.Add(new MissionUnlock
				{
					SeasonId = "default", MasteryLevel = mastery, PlanetIds = planets.GetRange(0, planets.Count - 1),
					BossPlanetId = planets[planets.Count - 1], WinsRequired = 3, EpMultiplier = 1,
				});
			}

			// Each class beats one other: blasters outgun bruisers, bruisers crush tacticians,
			// tacticians outwit blasters.
			m.AffinityRelationshipList.Add(new AffinityRelationship { SourceAffinity = CharacterClass.Blaster, TargetAffinity = CharacterClass.Bruiser, DamageMultiplier = 1.5 });
			m.AffinityRelationshipList.Add(new AffinityRelationship { SourceAffinity = CharacterClass.Bruiser, TargetAffinity = CharacterClass.Tactician, DamageMultiplier = 1.5 });
			m.AffinityRelationshipList.Add(new AffinityRelationship { SourceAffinity = CharacterClass.Tactician, TargetAffinity = CharacterClass.Blaster, DamageMultiplier = 1.5 });

			// Matches of every level use bracket 0: the most damage earns 100 event points.
			m.MissionRewardBrackets["0"] = new MissionRewardBracket { RankEP = new List<int> { 100, 80, 60, 40 } };
			m.NumericalSettings["maxCelebrationTimer"] = 1;
		}

		/// <summary>An enemy character with one skin and one strike, which has a reach of two.</summary>
		private static void AddEnemy(Model m, string id, CharacterType characterType, CharacterClass characterClass, double damage, double stamina, double speed)
		{
			Skill strike = new Skill
			{
				SkillId = id + "_strike", KnockbackDistance = 0, ReadyTime = 300, ActivationTime = 200, CastDuration = 500, StepInDistance = 0,
				DamageMultiplier = 1, EffectType = EffectType.None, EffectDuration = 0, EffectRadius = 1, EffectOffset = 0, EffectDistance = 2,
				CooldownTime = 1000, TargetRadius = 1, TargetOffset = 0, TargetDistance = 2, ModelAnim = "attack1", FollowthroughDistance = 0,
				FollowthroughSpeed = 1, TargetType = TargetType.Enemy, EffectValue = 0, PersistType = PersistType.Normal,
			};
			m.Skills[strike.SkillId] = strike;
			m.Characters[id] = new Character
			{
				CharacterId = id, CharacterClass = characterClass, CharacterType = characterType, Affinity = DamageAffinity.Tech,
				BaseDamage = damage, BaseStamina = stamina, Speed = speed, KnockbackResistance = 1, AutoAttackSkills = new List<string> { strike.SkillId },
			};
			CharacterSkin skin = new CharacterSkin(id + "1", id, "Enemies/" + id + "1", Rarity.R1, 0, EnemyTargetType.Enemy, new List<string> { strike.SkillId });
			skin.ModelAsset = "Enemies/" + id + "1/" + id + "1";
			skin.IconSprite = skin.SkinId + "_icon";
			m.Skins[skin.SkinId] = skin;
		}
	}
}
