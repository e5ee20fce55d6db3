// Game server stand-in: what mission play adds to the data model. An enemy (a character, its skin
// and its strike), a map and a wave of enemies for every mission, the class advantages that scale
// damage, a bracket of event points by rank, the celebration time before the results, and the
// generic effects list that every skin needs for a mission to load (empty: there are no effects).
using System.Collections.Generic;

using TaltaDor.DataModel;

namespace GameServer
{
	public static class MissionContent
	{
		public const string enemySkinId = "drone1";
		public const int enemiesPerWave = 2;

		public static void AddTo(Model m)
		{
			Skill strike = new Skill
			{
				SkillId = "drone_strike", KnockbackDistance = 0, ReadyTime = 300, ActivationTime = 200, CastDuration = 500, StepInDistance = 0,
				DamageMultiplier = 1, EffectType = EffectType.None, EffectDuration = 0, EffectRadius = 1, EffectOffset = 0, EffectDistance = 2,
				CooldownTime = 1500, TargetRadius = 1, TargetOffset = 0, TargetDistance = 2, ModelAnim = "attack1", FollowthroughDistance = 0,
				FollowthroughSpeed = 1, TargetType = TargetType.Enemy, EffectValue = 0, PersistType = PersistType.Normal,
			};
			m.Skills[strike.SkillId] = strike;
			m.Characters["drone"] = new Character
			{
				CharacterId = "drone", CharacterClass = CharacterClass.Tactician, CharacterType = CharacterType.NormalEnemy,
				Affinity = DamageAffinity.Tech, BaseDamage = 4, BaseStamina = 40, Speed = 2, KnockbackResistance = 1,
				AutoAttackSkills = new List<string> { strike.SkillId },
			};
			CharacterSkin enemy = new CharacterSkin(enemySkinId, "drone", "Enemies/drone1", Rarity.R1, 0, EnemyTargetType.Enemy, new List<string> { strike.SkillId });
			enemy.ModelAsset = "Enemies/drone1/drone1";
			m.Skins[enemy.SkinId] = enemy;

			foreach (CharacterSkin skin in m.Skins.Values)
			{
				if (skin.VfxGeneric == null)
				{
					skin.VfxGeneric = new List<string>();
				}
			}

			foreach (Mission mission in m.Missions.Values)
			{
				m.Maps[mission.MapId] = new MissionMap { MapId = mission.MapId, MapAsset = mission.MapId };
				m.MissionWaveList.Add(new MissionWave(mission.WaveGroupId, mission.WaveGroupId + "_1", new List<string> { enemySkinId },
					enemiesPerWave, 1, 0, "arena", SpawnType.Random, WaveType.EnemyWave));
			}

			// Each class beats one other: blasters outgun bruisers, bruisers crush tacticians,
			// tacticians outwit blasters.
			m.AffinityRelationshipList.Add(new AffinityRelationship { SourceAffinity = CharacterClass.Blaster, TargetAffinity = CharacterClass.Bruiser, DamageMultiplier = 1.5 });
			m.AffinityRelationshipList.Add(new AffinityRelationship { SourceAffinity = CharacterClass.Bruiser, TargetAffinity = CharacterClass.Tactician, DamageMultiplier = 1.5 });
			m.AffinityRelationshipList.Add(new AffinityRelationship { SourceAffinity = CharacterClass.Tactician, TargetAffinity = CharacterClass.Blaster, DamageMultiplier = 1.5 });

			// Matches of every level use bracket 0: the most damage earns 100 event points.
			m.MissionRewardBrackets["0"] = new MissionRewardBracket { BucketLevel = "0", RankEP = new List<int> { 100, 80, 60, 40 } };
			m.NumericalSettings["maxCelebrationTimer"] = 1;
		}
	}
}
