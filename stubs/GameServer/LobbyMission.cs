// Game server stand-in: what a mission takes from and gives to the profiles that the lobby keeps.
// Battle energy (recharging as the client counts it, then refill items for what it lacks) pays for
// a mission from a planet, a revive and a boost; a mission's rewards, its win and the mastery that
// the wins earn go into each player's profile. Each change is pushed to the player's lobby
// connections as a profile update.
using System;
using System.Collections.Generic;

using BridaFen;
using TaltaDor.DataModel;
using TaltaDor.Game;
using TaltaDor.Profile;

namespace GameServer
{
	public partial class LobbyPort
	{
		// A mission from a planet costs one battle energy, as the planet screen and an invite's
		// join ask of the player (BattleEnergyChoice.ShowingNotEnoughPopup(1, ...)).
		private const int planetBattleEnergy = 1;

		/// <summary>
		/// Takes the battle energy from the player's profile and pushes it; false, and nothing
		/// taken, when the energy and refill items fall short.
		/// </summary>
		public bool SpendBattleEnergy(long playerId, int amount)
		{
			if (amount <= 0)
			{
				return true;
			}
			Player player = PlayerOf(playerId);
			lock (player)
			{
				CurrencyValue energy = player.profile.Currencies[DataModelConstants.BattleEnergy];
				Currency currency = model.Currencies[DataModelConstants.BattleEnergy];
				int value = energy.Value;
				Timestamp lastUpdate = energy.LastUpdate;
				long now = GamePort.Now();
				int have = Regeneration.GetCurrentValue(value, lastUpdate, now, currency.MaxRecharge, currency.RechargeRate, Regeneration.kSecondsScale);
				int fromItems = Math.Max(0, amount - have);
				if (fromItems > energy.Refills
					|| !Regeneration.SpendValue(amount - fromItems, ref value, ref lastUpdate, now, currency.MaxRecharge, currency.RechargeRate, Regeneration.kSecondsScale))
				{
					return false;
				}
				energy.Value = value;
				energy.LastUpdate = lastUpdate.Value;
				energy.Refills -= fromItems;
				Push(player.profile);
			}
			return true;
		}

		/// <summary>
		/// A mission's rewards for the player: experience for each squad member, event points and
		/// currencies; a won mission is a win on its planet, and when every planet of the player's
		/// mastery has its wins, the next mastery starts.
		/// </summary>
		public void Reward(long playerId, string missionId, bool success, Rewards rewards)
		{
			Player player = PlayerOf(playerId);
			lock (player)
			{
				Profile profile = player.profile;
				foreach (string id in profile.Squad)
				{
					profile.Characters[id].Experience += rewards.Experience;
				}
				profile.EventPoints += rewards.EventPoints;
				foreach (KeyValuePair<string, int> currency in rewards.Currency)
				{
					Grant(profile, true, currency.Key, currency.Value);
				}
				MissionProgress progress;
				// The tutorial's planet has no progress.
				if (success && profile.MissionProgress.TryGetValue(model.Missions[missionId].PlanetId, out progress))
				{
					progress.PlayerWins++;
					int wins;
					profile.TrackedStats.TryGetValue("wins", out wins);
					profile.TrackedStats["wins"] = wins + 1;
					MissionUnlock unlock = model.MissionUnlocks.Find(it => it.MasteryLevel == profile.MissionMasteryLevel);
					List<string> planets = unlock == null ? new List<string>() : new List<string>(unlock.PlanetIds) { unlock.BossPlanetId };
					if (planets.Count > 0 && planets.TrueForAll(it => profile.MissionProgress[it].PlayerWins >= profile.MissionProgress[it].WinsRequired))
					{
						profile.MissionMasteryLevel++;
						foreach (string planet in planets)
						{
							profile.MissionProgress[planet].MasteryLevel = profile.MissionMasteryLevel;
							profile.MissionProgress[planet].PlayerWins = 0;
						}
					}
				}
				Push(profile);
			}
		}

		private Player PlayerOf(long playerId)
		{
			lock (players)
			{
				return players[playerId];
			}
		}

		/// <summary>The profile, as an update to each of the player's lobby connections.</summary>
		private void Push(Profile profile)
		{
			lock (connections)
			{
				connections.FindAll(it => it.playerId == profile.PlayerId).ForEach(it => it.Send(profile));
			}
		}
	}
}
