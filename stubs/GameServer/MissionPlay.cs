// Game server stand-in: the play of one mission on the game port. When every player of the match
// has joined and loaded (ArenaReadyRequest), the warm-up passes, each player's first squad member
// and the mission's wave of enemies spawn, and the enemies come for the players' characters and
// strike them. A player's intents (PlayerIntent) move its character and use its skills; a skill
// hits what stands in its effect area, for the caster's base damage times the skill's multiplier
// times the class advantage (all from the data model). A unit at no stamina is defeated and goes;
// a player whose whole squad is down is dead until it revives or spectates. A revive and a boost
// (PlayerBoostRequest) take their battle energy from the player's profile in the lobby. The
// mission ends with success when the wave is down, or without when its time is up; each player's
// rewards follow from the damage it did and the enemies it defeated, and go into its profile.
using System;
using System.Collections.Generic;
using System.Threading;

using Thrift.Protocol;
using UnityEngine;

using TaltaDor.DataModel;
using TaltaDor.Game;
using TaltaDor.Matchmaking;
using TaltaDor.Profile;
using Event = TaltaDor.Game.Event;
using EventType = TaltaDor.Game.EventType;

namespace GameServer
{
	public class MissionPlay
	{
		private const int tickMilliseconds = 100;
		private const int snapshotMilliseconds = 1000;
		private const int stepMilliseconds = 500;
		private const float enemyDistance = 8f;

		private class Unit
		{
			public short id;
			public string skinId;
			public Character character;
			public Player owner;
			public int stamina;
			public int maxStamina;
			public Vector3 position;
			public long nextActionTime;

			public bool alive { get { return stamina > 0; } }
		}

		private class Player
		{
			public Connection connection;
			public long playerId;
			public bool ready;
			public PlayerState state = PlayerState.Playing;
			public readonly List<Unit> squad = new List<Unit>();
			public Unit active;
			public int damageDone;
			public int skillDamageDone;
			public int autoDamageDone;
			public int defeats;
		}

		private readonly Model model;
		private readonly LobbyPort lobby;
		private readonly MatchResult match;
		private readonly MissionWave wave;
		private readonly List<Player> players = new List<Player>();
		private readonly List<Unit> enemies = new List<Unit>();
		private readonly List<Event> pending = new List<Event>();
		private short nextEntityId = 1;
		private int sequenceNumber;
		private long endTime;
		private long nextSnapshotTime;
		private bool started;
		public bool ended { get; private set; }

		public MissionPlay(Server server, MatchResult match)
		{
			this.model = server.content.model;
			lobby = server.lobby;
			this.match = match;
			Mission mission = model.Missions[match.MissionId];
			wave = model.MissionWaveList.Find(it => it.WaveGroupId == mission.WaveGroupId);
		}

		public void Join(Connection connection, long endTime)
		{
			lock (this)
			{
				this.endTime = endTime;
				connection.Send(Info());
				Player player = new Player { connection = connection, playerId = connection.playerId };
				foreach (CharacterState member in match.Squads[connection.playerId])
				{
					player.squad.Add(NewUnit(member.ActiveSkinId, player, Vector3.zero));
				}
				players.Add(player);
			}
		}

		public void Leave(Connection connection)
		{
			lock (this)
			{
				players.RemoveAll(it => it.connection == connection);
				// A mission with no one left in it stops.
				ended = ended || players.Count == 0;
			}
		}

		/// <summary>False for a message that isn't about mission play.</summary>
		public bool Handle(Connection connection, TBase message)
		{
			lock (this)
			{
				Player player = players.Find(it => it.connection == connection);
				if (player == null || ended)
				{
					return false;
				}
				if (message is ArenaReadyRequest)
				{
					player.ready = true;
					connection.Send(new ArenaReadyResponse { Success = true });
					if (!started && players.Count == match.Players.Count && players.TrueForAll(it => it.ready))
					{
						Begin();
					}
				}
				else if (message is PlayerIntent && player.active != null && player.state == PlayerState.Playing)
				{
					Intent(player, (PlayerIntent)message);
				}
				else if (message is PlayerSelectEntity && player.active != null && player.state == PlayerState.Playing)
				{
					Select(player, ((PlayerSelectEntity)message).EntityId);
				}
				else if (message is ReviveSquadRequest)
				{
					Revive(player, ((ReviveSquadRequest)message).BattleEnergy);
				}
				else if (message is PlayerBoostRequest)
				{
					lobby.SpendBattleEnergy(player.playerId, ((PlayerBoostRequest)message).Boost);
				}
				else if (message is SpectateGameRequest)
				{
					player.state = PlayerState.Observing;
					connection.Send(new SpectateGameResponse());
					SendStatus(player);
				}
				else
				{
					return false;
				}
				Flush();
				return true;
			}
		}

		private void Begin()
		{
			started = true;
			Send(new WarmUpStarted());
			new Thread(Run) { IsBackground = true, Name = "GameServer mission " + match.GameId }.Start();
		}

		/// <summary>The warm-up's end: each player's first squad member and the wave come in.</summary>
		private void EndWarmUp()
		{
			Send(new WarmUpEnded());
			for (int i = 0; i < players.Count; i++)
			{
				Player player = players[i];
				player.active = player.squad[0];
				player.active.position = new Vector3(2f * i, 0f, 0f);
				Spawn(player.active);
				SendStatus(player);
			}
			for (int i = 0; i < wave.UnitCount; i++)
			{
				Unit enemy = NewUnit(wave.EntityTypeIds[i % wave.EntityTypeIds.Count], null, new Vector3(3f * i - 1.5f * (wave.UnitCount - 1), 0f, enemyDistance));
				enemies.Add(enemy);
				Spawn(enemy);
			}
			Send(new WaveAnnounce { WaveId = wave.WaveId });
			Flush();
		}

		private void Run()
		{
			// The warm-up lasts the data model's warmupDelay (seconds); a boost may be chosen in it.
			Thread.Sleep(1000 * model.GetIntSetting(Model.Setting.warmupDelay));
			lock (this)
			{
				if (!ended)
				{
					EndWarmUp();
				}
			}
			while (!ended)
			{
				Thread.Sleep(tickMilliseconds);
				lock (this)
				{
					if (!ended)
					{
						Tick(GamePort.Now());
						Flush();
					}
				}
			}
		}

		/// <summary>
		/// Enemies go for the nearest character in play and strike it once in reach; every second
		/// a snapshot; the mission fails when its time is up.
		/// </summary>
		private void Tick(long now)
		{
			if (now / 1000 > endTime)
			{
				End(false);
				return;
			}
			foreach (Unit enemy in enemies)
			{
				Unit target = Nearest(enemy, InPlay());
				if (!enemy.alive || target == null || now < enemy.nextActionTime)
				{
					continue;
				}
				Skill strike = model.Skills[enemy.character.AutoAttackSkills[0]];
				Vector3 toTarget = target.position - enemy.position;
				if (toTarget.magnitude > Reach(strike))
				{
					Vector3 destination = enemy.position + toTarget.normalized * Mathf.Min((float)enemy.character.Speed * stepMilliseconds / 1000f, toTarget.magnitude - Reach(strike) + 0.1f);
					MoveTo(enemy, destination);
					enemy.nextActionTime = now + stepMilliseconds;
				}
				else
				{
					UseSkill(enemy, strike, target.position);
					enemy.nextActionTime = now + Math.Max(strike.CooldownTime, 1000);
				}
			}
			if (now >= nextSnapshotTime)
			{
				// The events go first, so that a snapshot never shows a unit before its spawn.
				Flush();
				nextSnapshotTime = now + snapshotMilliseconds;
				Snapshot snapshot = new Snapshot { Entities = new List<Entity>() };
				foreach (Unit unit in All())
				{
					snapshot.Entities.Add(new Entity { Id = unit.id, SkinId = unit.skinId, Stamina = unit.stamina, Position = Encode(unit.position) });
				}
				Send(snapshot);
			}
		}

		/// <summary>A skill where it is aimed (or at the nearest enemy), a move, or going for an entity.</summary>
		private void Intent(Player player, PlayerIntent intent)
		{
			Unit caster = player.active;
			if (intent.EntityId != caster.id)
			{
				return;
			}
			Skill skill;
			if (intent.__isset.skillId && model.Skills.TryGetValue(intent.SkillId, out skill))
			{
				Unit nearest = Nearest(caster, enemies);
				Vector3 aim = intent.__isset.target ? Decode(intent.Target)
					: nearest != null ? nearest.position : caster.position + Vector3.forward;
				UseSkill(caster, skill, aim);
			}
			else if (intent.__isset.targetId)
			{
				Unit target = enemies.Find(it => it.id == intent.TargetId && it.alive);
				if (target != null)
				{
					UseSkill(caster, model.Skills[caster.character.AutoAttackSkills[0]], target.position);
				}
			}
			else if (intent.__isset.target)
			{
				MoveTo(caster, Decode(intent.Target));
			}
		}

		/// <summary>
		/// The caster first steps into reach of the aimed place (a little inside, so that float
		/// rounding leaves the place in the area), then the skill hits the other side in its effect
		/// area.
		/// </summary>
		private void UseSkill(Unit caster, Skill skill, Vector3 aim)
		{
			Vector3 toAim = aim - caster.position;
			Vector3 facing = toAim.magnitude > 0.01f ? toAim.normalized : Vector3.forward;
			if (toAim.magnitude > Reach(skill))
			{
				caster.position = aim - facing * (Reach(skill) - 0.01f);
			}
			Event initiate = new Event { Type = EventType.InitiateSkill, EntityId = caster.id, Position = Encode(caster.position), Target = Encode(aim), SkillId = skill.SkillId };
			pending.Add(initiate);
			pending.Add(new Event { Type = EventType.ActivateSkill, EntityId = caster.id, Position = initiate.Position, Target = initiate.Target, SkillId = skill.SkillId });

			List<Unit> targets = caster.owner == null ? InPlay() : enemies;
			foreach (Unit target in targets.ToArray())
			{
				if (target.alive && InArea(skill, caster.position, facing, target.position))
				{
					Hit(caster, skill, target);
				}
			}
		}

		private void Hit(Unit caster, Skill skill, Unit target)
		{
			double advantage = Advantage(caster.character.CharacterClass, target.character.CharacterClass);
			int damage = Math.Max(1, (int)Math.Round(caster.character.BaseDamage * skill.DamageMultiplier * advantage));
			damage = Math.Min(damage, target.stamina);
			target.stamina -= damage;
			pending.Add(new Event { Type = EventType.Damage, EntityId = target.id, Stamina = target.stamina, MaxStamina = target.maxStamina, EffectValue = advantage });

			Player owner = caster.owner;
			if (owner != null)
			{
				owner.damageDone += damage;
				if (caster.character.AutoAttackSkills.Contains(skill.SkillId))
				{
					owner.autoDamageDone += damage;
				}
				else
				{
					owner.skillDamageDone += damage;
				}
			}

			if (target.alive)
			{
				return;
			}

			pending.Add(new Event { Type = EventType.Defeat, EntityId = target.id });
			pending.Add(new Event { Type = EventType.Despawn, EntityId = target.id, Stamina = 0 });
			if (target.owner == null)
			{
				if (owner != null)
				{
					owner.defeats++;
				}
				Send(Info());
				if (enemies.TrueForAll(it => !it.alive))
				{
					End(true);
				}
				return;
			}

			// The next standing squad member takes the fallen one's place; with none left the
			// player is dead.
			Player fallen = target.owner;
			Unit next = fallen.squad.Find(it => it.alive);
			if (next == null)
			{
				fallen.state = PlayerState.Dead;
			}
			else
			{
				next.position = target.position;
				fallen.active = next;
				Spawn(next);
			}
			SendStatus(fallen);
		}

		private void Select(Player player, short entityId)
		{
			Unit chosen = player.squad.Find(it => it.id == entityId && it.alive);
			if (chosen == null || chosen == player.active)
			{
				return;
			}
			// A despawn with stamina left is a swap: the character leaves standing.
			pending.Add(new Event { Type = EventType.Despawn, EntityId = player.active.id, Stamina = player.active.stamina });
			chosen.position = player.active.position;
			player.active = chosen;
			Spawn(chosen);
			SendStatus(player);
		}

		/// <summary>A dead player's squad comes back at full stamina for the battle energy it pays.</summary>
		private void Revive(Player player, short battleEnergy)
		{
			bool success = player.state == PlayerState.Dead && battleEnergy > 0 && lobby.SpendBattleEnergy(player.playerId, battleEnergy);
			player.connection.Send(new ReviveSquadResponse { Success = success });
			if (!success)
			{
				return;
			}
			foreach (Unit member in player.squad)
			{
				member.stamina = member.maxStamina;
			}
			player.squad[0].position = player.active.position;
			player.active = player.squad[0];
			player.state = PlayerState.Playing;
			Spawn(player.active);
			SendStatus(player);
		}

		/// <summary>
		/// Every player's rewards: experience for its damage, iso-8 for its defeats, and on success
		/// the event points of its rank by damage in the match's reward bracket, times one plus the
		/// planet's unlock's multiplier at the match's mastery level. They go into its profile in
		/// the lobby before the end is told.
		/// </summary>
		private void End(bool success)
		{
			// What led to the end goes first.
			Flush();
			ended = true;
			MissionEnds ends = new MissionEnds(success)
			{
				MissionRewards = new Dictionary<long, Rewards>(), DamageDone = new Dictionary<long, int>(),
				SkillDamageDone = new Dictionary<long, int>(), AutoDamageDone = new Dictionary<long, int>(),
			};
			MissionRewardBracket bracket;
			model.MissionRewardBrackets.TryGetValue(match.BucketLevel.ToString(), out bracket);
			MissionUnlock unlock = model.GetMissionUnlockFor(model.Seasons["default"], match.MissionLevel, model.Missions[match.MissionId].PlanetId);
			List<Player> ranked = new List<Player>(players);
			ranked.Sort((x, y) => y.damageDone.CompareTo(x.damageDone));
			foreach (Player player in ranked)
			{
				int eventPoints = success && bracket != null ? bracket.RankEP[Math.Min(ranked.IndexOf(player), bracket.RankEP.Count - 1)] : 0;
				Rewards rewards = Rewards.Alloc();
				rewards.Experience = player.damageDone / 2;
				rewards.EventPoints = unlock == null ? eventPoints : (int)Math.Round(eventPoints * (1 + unlock.EpMultiplier));
				rewards.BaseEventPoints = eventPoints;
				if (player.defeats > 0)
				{
					rewards.Currency[DataModelConstants.Iso8] = 10 * player.defeats;
				}
				ends.MissionRewards[player.playerId] = rewards;
				ends.DamageDone[player.playerId] = player.damageDone;
				ends.SkillDamageDone[player.playerId] = player.skillDamageDone;
				ends.AutoDamageDone[player.playerId] = player.autoDamageDone;
				lobby.Reward(player.playerId, match.MissionId, success, rewards);
			}
			Server.Log("game: game {0} ends, {1}", match.GameId, success ? "won" : "lost");
			Send(ends);
		}

		/// <summary>
		/// The mission's times and progress: the share of its wave that is down, and each wave's
		/// count of enemies still standing (before the wave comes in, all of them).
		/// </summary>
		private GameInfo Info()
		{
			int down = enemies.FindAll(it => !it.alive).Count;
			return new GameInfo
			{
				MissionId = match.MissionId, StartTime = endTime - GamePort.missionSeconds, EndTime = endTime, ProgressPercent = 100 * down / wave.UnitCount,
				WaveProgress = new Dictionary<string, int> { { wave.WaveId, wave.UnitCount - down } },
			};
		}

		private Unit NewUnit(string skinId, Player owner, Vector3 position)
		{
			Character character = model.Characters[model.Skins[skinId].CharacterId];
			int stamina = (int)character.BaseStamina;
			return new Unit { id = nextEntityId++, skinId = skinId, character = character, owner = owner, stamina = stamina, maxStamina = stamina, position = position };
		}

		private void Spawn(Unit unit)
		{
			pending.Add(new Event
			{
				Type = EventType.Spawn, EntityId = unit.id, SkinId = unit.skinId, OwnerId = unit.owner == null ? string.Empty : unit.owner.playerId.ToString(),
				Stamina = unit.stamina, MaxStamina = unit.maxStamina, Position = Encode(unit.position),
			});
		}

		private void MoveTo(Unit unit, Vector3 destination)
		{
			unit.position = destination;
			pending.Add(new Event { Type = EventType.Move, EntityId = unit.id, Position = Encode(destination), Speed = (int)unit.character.Speed });
		}

		private void SendStatus(Player player)
		{
			PlayerStatus status = new PlayerStatus
			{
				PlayerId = player.playerId, State = player.state, Squad = new List<Entity>(), ActiveMember = player.active == null ? (short)0 : player.active.id,
				DamageDone = player.damageDone, SkillDamageDone = player.skillDamageDone, AutoDamageDone = player.autoDamageDone,
			};
			foreach (Unit member in player.squad)
			{
				status.Squad.Add(new Entity { Id = member.id, SkinId = member.skinId, Stamina = member.maxStamina, Position = Encode(member.position) });
			}
			Send(status);
		}

		/// <summary>The events gathered so far, as one numbered list to every player.</summary>
		private void Flush()
		{
			if (pending.Count == 0)
			{
				return;
			}
			EventList list = new EventList { Events = new List<Event>(pending), SequenceNumber = ++sequenceNumber };
			pending.Clear();
			Send(list);
		}

		private void Send(TBase message)
		{
			foreach (Player player in players)
			{
				player.connection.Send(message);
			}
		}

		private List<Unit> InPlay()
		{
			List<Unit> units = new List<Unit>();
			foreach (Player player in players)
			{
				if (player.state == PlayerState.Playing && player.active != null && player.active.alive)
				{
					units.Add(player.active);
				}
			}
			return units;
		}

		private List<Unit> All()
		{
			List<Unit> units = InPlay();
			units.AddRange(enemies.FindAll(it => it.alive));
			return units;
		}

		private static Unit Nearest(Unit from, List<Unit> units)
		{
			Unit nearest = null;
			foreach (Unit unit in units)
			{
				if (unit.alive && (nearest == null || Vector3.Distance(from.position, unit.position) < Vector3.Distance(from.position, nearest.position)))
				{
					nearest = unit;
				}
			}
			return nearest;
		}

		private double Advantage(CharacterClass source, CharacterClass target)
		{
			AffinityRelationship relationship = model.AffinityRelationshipList.Find(it => it.SourceAffinity == source && it.TargetAffinity == target);
			return relationship != null ? relationship.DamageMultiplier : 1;
		}

		/// <summary>How far ahead of its caster a skill's effect area ends.</summary>
		private static float Reach(Skill skill)
		{
			return (float)(skill.EffectOffset + (skill.EffectDistance > 0 ? skill.EffectDistance : skill.EffectRadius));
		}

		/// <summary>
		/// As EffectAreaMeshManager draws it: with no distance, a disc of EffectRadius about
		/// EffectOffset ahead; else a strip from EffectOffset to EffectOffset plus EffectDistance
		/// ahead, EffectRadius to each side at its near end and EffectRadius2 (when set) at its far end.
		/// </summary>
		private static bool InArea(Skill skill, Vector3 origin, Vector3 facing, Vector3 point)
		{
			Vector3 offset = point - origin;
			float along = offset.x * facing.x + offset.z * facing.z;
			float across = (offset - facing * along).magnitude;
			if (skill.EffectDistance <= 0)
			{
				return (offset - facing * (float)skill.EffectOffset).magnitude <= skill.EffectRadius;
			}
			if (along < skill.EffectOffset || along > skill.EffectOffset + skill.EffectDistance)
			{
				return false;
			}
			double farRadius = skill.EffectRadius2 > 0 ? skill.EffectRadius2 : skill.EffectRadius;
			return across <= skill.EffectRadius + (farRadius - skill.EffectRadius) * (along - skill.EffectOffset) / skill.EffectDistance;
		}

		private static Position Encode(Vector3 position)
		{
			NetworkStreamUtils.EncodedNetworkStreamPosition encoded = NetworkStreamUtils.EncodeWorldPosition(position);
			return new Position { X = encoded.x, Y = encoded.y };
		}

		private static Vector3 Decode(Position position)
		{
			return NetworkStreamUtils.DecodeWorldPosition(position.X, position.Y);
		}
	}
}
