/*
 * Carries the result of a finished match sequence as a Thrift struct: a required success flag and
 * four optional maps keyed by 64-bit account ID. These maps hold per-account rewards and three
 * per-account damage figures. Each map setter raises its __isset flag, and Write emits a map only
 * when that flag is set and the map is non-null. Read requires only field 1 and fills each map
 * from its own field, 2 to 5, building the nested Rewards values through Rewards.Read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

namespace TaltaDor.Game
{
	/// <summary>
	/// MissionEnds is the response to the combined (Match sequence ends) operation
	/// managed by Matchmaking.pdd.
	/// </summary>
	[Serializable]
	public class MissionEnds : TAbstractBase, TBase
	{
		/// <summary>
		/// One flag per optional map; the property setters set them, and Write reads them.
		/// </summary>
		[Serializable]
		public struct Isset {
			public bool missionRewards;
			public bool damageDone;
			public bool skillDamageDone;
			public bool autoDamageDone;
		}
		#region Private IVars

		// this dictionary stores rewards for each user (key: accountId)
		private Dictionary<long, Rewards> _missionRewards;

		/// <summary>
		/// Written on the wire as field 3, with I64 keys and I32 values.
		/// </summary>
		private Dictionary<long, int> _damageDone;

		/// <summary>
		/// Field 4 on the wire, with the same key and value types as DamageDone.
		/// </summary>
		private Dictionary<long, int> _skillDamageDone;

		/// <summary>
		/// Field 5 on the wire, with the same key and value types as DamageDone.
		/// </summary>
		private Dictionary<long, int> _autoDamageDone;
		#endregion

		#region Properties

		/// <summary>
		/// Success is true if the remainder of the response contains valid input.
		/// </summary>
		public bool Success { get; set; }

		/// <summary>
		/// Assigning null still raises the flag, but Write also requires a non-null map, so nothing
		/// is sent.
		/// </summary>
		public Dictionary<long, Rewards> MissionRewards {
		  get {
		    return _missionRewards;
		  }
		  set {
		    __isset.missionRewards = true;
		    this._missionRewards = value;
		  }
		}

		/// <summary>
		/// This container holds a map of account ID of a party member (even the sender) to the amount of damage to display for that user
		/// during the reward ceremony.
		/// </summary>
		public Dictionary<long, int> DamageDone {
		   get {
		     return _damageDone;
		   }
		   set {
		     __isset.damageDone = true;
		     this._damageDone = value;
		   }
		 }

		public Dictionary<long, int> SkillDamageDone {
		   get {
		     return _skillDamageDone;
		   }
		   set {
		     __isset.skillDamageDone = true;
		     this._skillDamageDone = value;
		   }
		 }

		public Dictionary<long, int> AutoDamageDone {
		   get {
		     return _autoDamageDone;
		   }
		   set {
		     __isset.autoDamageDone = true;
		     this._autoDamageDone = value;
		   }
		 }
		#endregion
		/// <summary>
		/// Public and mutable, so clearing a flag here suppresses that map in Write without
		/// touching the map.
		/// </summary>
		public Isset __isset;

		#region Constructors

		public MissionEnds() {
		}

		/// <summary>
		/// Only Success is set; all four maps stay null and unflagged, so Write emits field 1 alone
		/// until they are assigned.
		/// </summary>
		public MissionEnds(
		  bool success) : this()
		{
			Success = success;
		}

		#endregion

		#region Factories
		/// <summary>
		/// Covers only Success, MissionRewards and DamageDone; the skill and auto damage maps
		/// appear only in ToString.
		/// </summary>
		public string ToDebugString()
		{
			StringBuilder __sb = new StringBuilder("MissionEnds(");
			__sb.Append("Success: ");
			__sb.Append(Success);
			__sb.Append(",MissionRewards: ");
			__sb.Append(MissionRewards.ToDebugString());
			__sb.Append(",DamageDone: ");
			__sb.Append(DamageDone.ToDebugString());
			__sb.Append(")");
			return __sb.ToString();
		}
		#endregion

		#region Read/Write

		/// <summary>
		/// Fields that are absent from the input leave their properties as they were, because Read
		/// never clears them first.
		/// </summary>
		public void Read (TProtocol iprot)
		{
			bool isset_success = false;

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
					TProtocolUtil.Skip(iprot, field.Type);
				  }
				  break;
					case 2:
					  if (field.Type == TType.Map) {
						// Indexer assignment means a key repeated within the wire map keeps its
						// last value.
						MissionRewards = new Dictionary<long, Rewards>();
						TMap _map12051 = iprot.ReadMapBegin();
						for( int _i12052 = 0; _i12052 < _map12051.Count; ++_i12052)
						{
						  long _key12053;
						  Rewards _val12054;
						  _key12053 = iprot.ReadI64();
						  _val12054 = new Rewards();
						  // A nested Rewards that lacks any of its five required fields throws
						  // INVALID_DATA, and that exception aborts this whole Read.
						  _val12054.Read(iprot);
						  MissionRewards[_key12053] = _val12054;
						}
						iprot.ReadMapEnd();
					  } else {
						TProtocolUtil.Skip(iprot, field.Type);
					  }
					  break;
					case 3:
					  if (field.Type == TType.Map) {
						DamageDone = new Dictionary<long, int>();
						TMap _map12055 = iprot.ReadMapBegin();
						for( int _i12056 = 0; _i12056 < _map12055.Count; ++_i12056)
						{
						  long _key12057;
						  int _val12058;
						  _key12057 = iprot.ReadI64();
						  _val12058 = iprot.ReadI32();
						  DamageDone[_key12057] = _val12058;
						}
						iprot.ReadMapEnd();
					  } else {
						TProtocolUtil.Skip(iprot, field.Type);
					  }
					  break;
					case 4:
					  if (field.Type == TType.Map) {
						SkillDamageDone = new Dictionary<long, int>();
						TMap _map12059 = iprot.ReadMapBegin();
						for( int _i12060 = 0; _i12060 < _map12059.Count; ++_i12060)
						{
						  long _key12061;
						  int _val12062;
						  _key12061 = iprot.ReadI64();
						  _val12062 = iprot.ReadI32();
						  SkillDamageDone[_key12061] = _val12062;
						}
						iprot.ReadMapEnd();
					  } else {
						TProtocolUtil.Skip(iprot, field.Type);
					  }
					  break;
					case 5:
					  if (field.Type == TType.Map) {
						AutoDamageDone = new Dictionary<long, int>();
						TMap _map12063 = iprot.ReadMapBegin();
						for( int _i12064 = 0; _i12064 < _map12063.Count; ++_i12064)
						{
						  long _key12065;
						  int _val12066;
						  _key12065 = iprot.ReadI64();
						  _val12066 = iprot.ReadI32();
						  AutoDamageDone[_key12065] = _val12066;
						}
						iprot.ReadMapEnd();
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
			// Success is the only required field; any subset of the maps may be missing.
			if (!isset_success)
			  throw new TProtocolException(TProtocolException.INVALID_DATA);
		}

		/// <summary>
		/// Field 1 is always written; each map follows only if present, so the output holds between
		/// one and five fields.
		/// </summary>
		public void Write(TProtocol oprot) {
			TStruct struc = new TStruct("MissionEnds");
			oprot.WriteStructBegin(struc);
			TField field = new TField();
			field.Name = "success";
			field.Type = TType.Bool;
			field.ID = 1;
			oprot.WriteFieldBegin(field);
			oprot.WriteBool(Success);
			oprot.WriteFieldEnd();
			if (MissionRewards != null && __isset.missionRewards) {
				field.Name = "missionRewards";
				field.Type = TType.Map;
				field.ID = 2;
				oprot.WriteFieldBegin(field);
				// The header carries the pair count, and Read uses that count to know how many
				// key/value pairs follow.
				oprot.WriteMapBegin(new TMap(TType.I64, TType.Struct, MissionRewards.Count));
				foreach (long _iter12067 in MissionRewards.Keys)
				{
					oprot.WriteI64(_iter12067);
					// Each value goes through Rewards.Write, which writes Currency, Skins and
					// Skills unconditionally, so those must be non-null in every entry.
					MissionRewards[_iter12067].Write(oprot);
				}
				oprot.WriteMapEnd();
				oprot.WriteFieldEnd();
			}
			if (DamageDone != null && __isset.damageDone) {
				field.Name = "damageDone";
				field.Type = TType.Map;
				field.ID = 3;
				oprot.WriteFieldBegin(field);
				oprot.WriteMapBegin(new TMap(TType.I64, TType.I32, DamageDone.Count));
				foreach (long _iter12068 in DamageDone.Keys)
				{
					oprot.WriteI64(_iter12068);
					oprot.WriteI32(DamageDone[_iter12068]);
				}
				oprot.WriteMapEnd();
				oprot.WriteFieldEnd();
			}
			if (SkillDamageDone != null && __isset.skillDamageDone) {
				field.Name = "skillDamageDone";
				field.Type = TType.Map;
				field.ID = 4;
				oprot.WriteFieldBegin(field);
				oprot.WriteMapBegin(new TMap(TType.I64, TType.I32, SkillDamageDone.Count));
				foreach (long _iter12069 in SkillDamageDone.Keys)
				{
					oprot.WriteI64(_iter12069);
					oprot.WriteI32(SkillDamageDone[_iter12069]);
				}
				oprot.WriteMapEnd();
				oprot.WriteFieldEnd();
			}
			if (AutoDamageDone != null && __isset.autoDamageDone) {
				field.Name = "autoDamageDone";
				field.Type = TType.Map;
				field.ID = 5;
				oprot.WriteFieldBegin(field);
				oprot.WriteMapBegin(new TMap(TType.I64, TType.I32, AutoDamageDone.Count));
				foreach (long _iter12070 in AutoDamageDone.Keys)
				{
					oprot.WriteI64(_iter12070);
					oprot.WriteI32(AutoDamageDone[_iter12070]);
				}
				oprot.WriteMapEnd();
				oprot.WriteFieldEnd();
			}
			// The stop marker ends Read's field loop on the other side.
			oprot.WriteFieldStop();
			oprot.WriteStructEnd();
		}

		#endregion

		#region Object Overrides

		/// <summary>
		/// The dictionaries print through their default ToString, which gives type names rather
		/// than entries.
		/// </summary>
		public override string ToString() {
			StringBuilder __sb = new StringBuilder("MissionEnds(");
			__sb.Append("Success: ");
			__sb.Append(Success);
			__sb.Append(",MissionRewards: ");
			__sb.Append(MissionRewards);
			__sb.Append(",DamageDone: ");
			__sb.Append(DamageDone);
			__sb.Append(",SkillDamageDone: ");
			__sb.Append(SkillDamageDone);
			__sb.Append(",AutoDamageDone: ");
			__sb.Append(AutoDamageDone);
			__sb.Append(")");
			return __sb.ToString();
		}

		#endregion
	}
}
