/*
 * Holds arena prefab, mission, difficulty and a success flag as public fields.
 */
using Thrift.Protocol;
using Thrift.Transport;

namespace TaltaDor.Matchmaking 
{
	public class ArenaInfo
	{
		public bool success;
		public string PrefabAsset;
		public string MissionId;
		public int Difficulty;
	}
}
