/*
 * Holds the outcome of a finished scratcher game as a Thrift struct: a required success flag, an
 * optional error message and a required list of rewards. Read and Write carry these over a
 * TProtocol as fields 1 to 3. The Error setter raises __isset.error, and Write checks that flag
 * before it emits field 2. MakeTestData builds a fixed successful result and also adds characters
 * for its suits to both the session's cached profile and its UserProfile.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

namespace TaltaDor.Gacha
{
  /// <summary>
  ///Structure representing the data on the rewards from a completed scratcher
  ///game.
  /// </summary>
  [Serializable]
	public class GachaRewards : TAbstractBase, TBase
	{
		/// <summary>
		/// Only Error has a presence flag, because Success and Rewards are always written.
		/// </summary>
		[Serializable]
		public struct Isset {
			public bool error;
		}
		#region Private IVars

		private string _error;

		#endregion

		#region Properties

		/// <summary>
		/// The success flag is used to show if there was some kind of error when
		/// communicating with the remote server.
		/// </summary>
		public bool Success { get; set; }

		/// <summary>
		/// The errors field can be used to specify a human readable error message.
		/// This is useful for showing a user-friendly reason for a transaction failure.
		/// </summary>
		public string Error
		{
			get
			{
				return _error;
			}
			set
		  {
			// Any assignment marks Error as present, even null; Write still drops a null Error
			// because it checks both conditions.
			__isset.error = true;
			this._error = value;
		  }
		}

		/// <summary>
		/// The rewards container is the sum of all rewards acquired in a match.
		/// </summary>
		public List<TaltaDor.Profile.Reward> Rewards { get; set; }

		#endregion

		/// <summary>
		/// Public so callers can clear or test the flag directly; Write is the only reader shown.
		/// </summary>
		public Isset __isset;

		#region Constructors

		public GachaRewards() {
		}

		/// <summary>
		/// Error is left untouched here, so __isset.error stays false and Write omits field 2.
		/// </summary>
		public GachaRewards(
		  bool success,
		  List<TaltaDor.Profile.Reward> rewards) : this()
		{
			Success = success;
			Rewards = rewards;
		}

		#endregion

		#region Factories

		/// <summary>
		/// Factory method that creates a successful GachaRewards response filled with test rewards.
		/// </summary>
		public static GachaRewards MakeTestData()
		{
			// Rewards must exist before the Add calls below, or they would dereference null.
			var obj = new GachaRewards() { Success = true, Rewards=new List<Profile.Reward>()};
			// Add testing rewards.

			obj.Rewards.Add(new Profile.Reward() { RewardType = DataModel.RewardType.Suit, RewardId = "blackWidow_02", RewardValue = 1, Situation = new List<Profile.RewardSituation>() { Profile.RewardSituation.NewChar } });
			obj.Rewards.Add(new Profile.Reward() { RewardType = DataModel.RewardType.Suit, RewardId = "blackWidow_02", RewardValue = 1, Situation = new List<Profile.RewardSituation>() { Profile.RewardSituation.NewSuitHigherRarity } });
			obj.Rewards.Add(new Profile.Reward() { RewardType = DataModel.RewardType.Suit, RewardId = "blackWidow_02", RewardValue = 1, Situation = new List<Profile.RewardSituation>() { Profile.RewardSituation.DuplicateNoUpgrade } });
			obj.Rewards.Add(new Profile.Reward() { RewardType = DataModel.RewardType.Suit, RewardId = "hawkeye_03", RewardValue = 1, Situation = new List<Profile.RewardSituation>() { Profile.RewardSituation.CharMaxLevelInc } });
			obj.Rewards.Add(new Profile.Reward() { RewardType = DataModel.RewardType.Suit, RewardId = "nova_01", RewardValue = 1});
			obj.Rewards.Add(new Profile.Reward() { RewardType = DataModel.RewardType.Suit, RewardId = "thor_03", RewardValue = 1 });
			obj.Rewards.Add(new Profile.Reward() { RewardType = DataModel.RewardType.Suit, RewardId = "nova_01", RewardValue = 1 });
			obj.Rewards.Add(new Profile.Reward() { RewardType = DataModel.RewardType.Suit, RewardId = "nova_01", RewardValue = 1 });
			obj.Rewards.Add(new Profile.Reward() { RewardType = DataModel.RewardType.Suit, RewardId = "spiderMan_01", RewardValue = 1 });
			obj.Rewards.Add(new Profile.Reward() { RewardType = DataModel.RewardType.Suit, RewardId = "ironMan_03", RewardValue = 1 });
			obj.Rewards.Add(new Profile.Reward() { RewardType = DataModel.RewardType.Suit, RewardId = "blackPanther_02", RewardValue = 1, Situation = new List<Profile.RewardSituation>() { Profile.RewardSituation.SkillLevelUp } });

			// Every reward added above is of type Suit, so all eleven IDs are collected, including
			// repeats: blackWidow_02 and nova_01 each appear three times.
			var suits = new List<DataModel.CharacterSuitId>();
			foreach (Profile.Reward reward in obj.Rewards) {
				if (reward.RewardType == DataModel.RewardType.Suit) {
					suits.Add((DataModel.CharacterSuitId)reward.RewardId);
				}
			}
			// The same suit array is applied to both profiles, one after the other.
			MakeTestProfile (Singleton<SessionManager>.Instance.GetCachedProfile (), suits.ToArray ());
			MakeTestProfile (Singleton<SessionManager>.Instance.UserProfile, suits.ToArray ());

			return obj;
		}

		/// <summary>
		/// For each suit, finds its skin in the model and gives the profile that skin's character,
		/// with the suit as its active skin. Suits with no known skin are skipped, and so is any
		/// character the profile already has. With three blackWidow_02 entries, only the first one
		/// can add a character, and the later two are skipped.
		/// </summary>
		private static void MakeTestProfile(Profile.Profile profile, DataModel.CharacterSuitId[] suits)
		{
			foreach (DataModel.CharacterSuitId id in suits) {
				DataModel.CharacterSkin skin;
				if (!DataModel.Model.Instance.Skins.TryGetValue (id.Value, out skin)) {
					continue;
				}

				Profile.CharacterState state;
				// Characters are keyed by CharacterId, so this lookup and the insert below use the
				// same key.
				if (profile.Characters.TryGetValue (skin.CharacterId, out state)) {
					continue;
				}

				var newState = Profile.CharacterState.Alloc((DataModel.CharacterId)skin.CharacterId);
				profile.Characters [skin.CharacterId] = newState;
				state = newState;
				state.ActiveSkinId = id.Value;
			}
		}

		#endregion
		#region Read/Write

		/// <summary>
		/// Only success and rewards are required, and they are tracked in locals; a missing error
		/// is allowed.
		/// </summary>
		public void Read(TProtocol iprot)
		{
			bool isset_success = false;
			bool isset_rewards = false;

			TField field;
			iprot.ReadStructBegin();
			while (true)
			{
				field = iprot.ReadFieldBegin();
				if (field.Type == TType.Stop) {
				  break;
				}
				switch (field.ID)
				{
					case 1:
						if (field.Type == TType.Bool) {
							Success = iprot.ReadBool();
							isset_success = true;
						} else { 
							// A field with the expected ID but the wrong wire type is skipped and
							// counts as absent, so a mistyped field 1 ends in the INVALID_DATA
							// exception below.
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 2:
						if (field.Type == TType.String) {
							Error = iprot.ReadString();
						} else { 
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 3:
						if (field.Type == TType.List) {
							// A fresh list replaces any earlier one, so a repeated field 3 keeps
							// only its last occurrence.
							Rewards = new List<TaltaDor.Profile.Reward>();
							TList __list12100 = iprot.ReadListBegin();
							for( int __i12101 = 0; __i12101 < __list12100.Count; ++__i12101)
							{
								TaltaDor.Profile.Reward __elem12102 = new TaltaDor.Profile.Reward();
								__elem12102 = new TaltaDor.Profile.Reward();
								__elem12102.Read(iprot);
								Rewards.Add(__elem12102);
							}
							iprot.ReadListEnd();
							isset_rewards = true;
						} else { 
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					default: 
						TProtocolUtil.Skip(iprot, field.Type);
						break;
				}
				iprot.ReadFieldEnd();
			}
			iprot.ReadStructEnd();
			// The required checks run only after ReadStructEnd, so the whole struct has been
			// consumed before the exception is thrown.
			if (!isset_success)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_rewards)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
		}

		/// <summary>
		/// Rewards must be non-null here, because its Count and elements are written
		/// unconditionally.
		/// </summary>
		public void Write(TProtocol oprot) {
			TStruct struc = new TStruct("GachaRewards");
			oprot.WriteStructBegin(struc);
			TField field = new TField();
			field.Name = "success";
			field.Type = TType.Bool;
			field.ID = 1;
			oprot.WriteFieldBegin(field);
			oprot.WriteBool(Success);
			oprot.WriteFieldEnd();
			if (Error != null && __isset.error) {
				field.Name = "error";
				field.Type = TType.String;
				field.ID = 2;
				oprot.WriteFieldBegin(field);
				oprot.WriteString(Error);
				oprot.WriteFieldEnd();
			}
			field.Name = "rewards";
			field.Type = TType.List;
			field.ID = 3;
			oprot.WriteFieldBegin(field);
			oprot.WriteListBegin(new TList(TType.Struct, Rewards.Count));
			foreach (TaltaDor.Profile.Reward _iter12103 in Rewards)
			{
				_iter12103.Write(oprot);
			}
			oprot.WriteListEnd();
			oprot.WriteFieldEnd();
			// The stop marker is what ends the field loop in Read.
			oprot.WriteFieldStop();
			oprot.WriteStructEnd();
		}

		#endregion

		#region Object Overrides
		public override string ToString() {
			StringBuilder __sb = new StringBuilder("GachaRewards(");
			__sb.Append("Success: ");
			__sb.Append(Success);
			__sb.Append(",Error: ");
			__sb.Append(Error);
			__sb.Append(",Rewards: ");
			// List<T>.ToString yields the type name, so individual rewards are not shown.
			__sb.Append(Rewards);
			__sb.Append(")");
			return __sb.ToString();
		}
		#endregion
	}
}
