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
  ///  Rewards are a collection of game modifications that should be applied to a
  ///  user profile as "rewards" for doing something worthy. This can be mission
  ///  completion, or a specific task or event.
  /// </summary>
  [Serializable]
	public class Rewards : TAbstractBase, TBase
	{
	  /// <summary>
	  /// Only BaseEventPoints is optional; the five other fields are required on read and always
	  /// written.
	  /// </summary>
	  [Serializable]
	  public struct Isset {
	    public bool baseEventPoints;
		}
		#region Private IVars

		private int _baseEventPoints;

		#endregion

		#region Properties

		/// <summary>
		/// The amount of experience to add to the user's account. The user's current level determines how this maps to
		/// the user's actual total experience.
		/// </summary>
		public int Experience { get; set; }

		/// <summary>
		///  The amount of event points to add to the user's account.
		/// </summary>
		public int EventPoints { get; set; }

		/// <summary>
		///  The amount of in-game gold currency to give to the user. This is a map from
		///  currency ID to the unit amount of currency to add to the user's account.
		///  Note that currency are treated as simple numerical values to the server.
		///  That means that the amount of each currency is opaque to the server, so it
		///  can't actually be decremented or incremented without being told exactly what
		///  to do. That means that any weirdness with arithmetic due to quantization or
		///  arithmetic precision will cause the client and server to eventually have
		///  different values. Therefore, it is absolutely essential that the server
		///  NEVER sends an absolute quantity value to the user for anything other than
		///  validation. If this ever needs to be done, a new reset operation should be
		///  added to the GameReward class.
		///  
		///  We can probably avoid all this, because currency rewards are typically shortlived
		///  operations. That means that they probably won't stay in flight long enough to
		///  matter.
		/// </summary>
		public Dictionary<string, int> Currency { get; set; }

		/// <summary>
		///  Additional weapon skins that the user unlocked.
		/// </summary>
		public List<string> Skins { get; set; }

		/// <summary>
		///  Additional abilities that the user unlocked.
		/// </summary>
		public List<string> Skills { get; set; }

		/// <summary>
		/// This is (before any multipliers are applied) the exact amount of eventPoints that the mission gives.
		/// This is necessary in order for us to accurately calculate what the mission is worth when it comes to the level picker.
		/// </summary>
		public int BaseEventPoints {
		   get {
		     return _baseEventPoints;
		   }
		   set {
		     // Setting the value, even to zero, marks it present, so it is then written on the
		     // wire.
		     __isset.baseEventPoints = true;
		     this._baseEventPoints = value;
		   }
		 }

		#endregion

		public Isset __isset;

		#region Constructors

		public Rewards() {
		}

		public Rewards(
		  int experience,
		  int eventPoints,
		  Dictionary<string, int> currency,
		  List<string> skins,
		  List<string> skills) : this()
		{
			Experience = experience;
			EventPoints = eventPoints;
			Currency = currency;
			Skins = skins;
			Skills = skills;
		}

		#endregion

		#region Factories
		/// <summary>
		/// Use this rather than the bare constructor before Write, which dereferences Currency,
		/// Skins and Skills and would throw on null.
		/// </summary>
		public static Rewards Alloc()
		{
			return new Rewards()
			{
				Currency = new System.Collections.Generic.Dictionary<string, int>(),
				Skins = new List<string>(),
				Skills = new List<string>()
			};
		}
		/// <summary>
		/// Unlike ToString, this expands the collection contents but leaves out BaseEventPoints; it
		/// throws if any collection is null.
		/// </summary>
		public string ToDebugString()
		{
			StringBuilder __sb = new StringBuilder("Rewards(");
			__sb.Append("Experience: ");
			__sb.Append(Experience);
			__sb.Append(",EventPoints: ");
			__sb.Append(EventPoints);
			__sb.Append(",Currency: ");
			__sb.Append(Currency.ToDebugString());
			__sb.Append(",Skins: ");
			__sb.Append(string.Join(", ",Skins.ConvertAll<string>(it => {return it.ToString();}).ToArray()));
			__sb.Append(",Skills: ");
			__sb.Append(string.Join(", ",Skills.ConvertAll<string>(it => {return it.ToString();}).ToArray()));
			__sb.Append(")");
			return __sb.ToString();
		}
		#endregion

		#region Read/Write

		/// <summary>
		/// Fields 1 to 5 are required and each must arrive with its expected type, otherwise
		/// INVALID_DATA is thrown at the end. Field 6 is optional and read only when present.
		/// </summary>
		public void Read (TProtocol iprot)
		{
			bool isset_experience = false;
			bool isset_eventPoints = false;
			bool isset_currency = false;
			bool isset_skins = false;
			bool isset_skills = false;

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
				  if (field.Type == TType.I32) {
					Experience = iprot.ReadI32();
					isset_experience = true;
				  } else {
					TProtocolUtil.Skip(iprot, field.Type);
				  }
				  break;
				case 2:
				  if (field.Type == TType.I32) {
					EventPoints = iprot.ReadI32();
					isset_eventPoints = true;
				  } else {
					TProtocolUtil.Skip(iprot, field.Type);
				  }
				  break;
				case 3:
				  if (field.Type == TType.Map) {
					Currency = new Dictionary<string, int>();
					TMap _map12094 = iprot.ReadMapBegin();
					for( int _i12095 = 0; _i12095 < _map12094.Count; ++_i12095)
					{
					  string _key12096;
					  int _val12097;
					  _key12096 = iprot.ReadString();
					  _val12097 = iprot.ReadI32();
					  // The indexer is used, so a duplicate currency key keeps the last value
					  // instead of throwing.
					  Currency[_key12096] = _val12097;
					}
					iprot.ReadMapEnd();
					isset_currency = true;
				  } else {
					TProtocolUtil.Skip(iprot, field.Type);
				  }
				  break;
				case 4:
				  if (field.Type == TType.List) {
					Skins = new List<string>();
					TList _list12098 = iprot.ReadListBegin();
					for( int _i12099 = 0; _i12099 < _list12098.Count; ++_i12099)
					{
					  string _elem12100 = null;
					  _elem12100 = iprot.ReadString();
					  Skins.Add(_elem12100);
					}
					iprot.ReadListEnd();
					isset_skins = true;
				  } else {
					TProtocolUtil.Skip(iprot, field.Type);
				  }
				  break;
				case 5:
				  if (field.Type == TType.List) {
					Skills = new List<string>();
					TList _list12101 = iprot.ReadListBegin();
					for( int _i12102 = 0; _i12102 < _list12101.Count; ++_i12102)
					{
					  string _elem12103 = null;
					  _elem12103 = iprot.ReadString();
					  Skills.Add(_elem12103);
					}
					iprot.ReadListEnd();
					isset_skills = true;
				  } else {
					TProtocolUtil.Skip(iprot, field.Type);
				  }
				  break;
				case 6:
				  if (field.Type == TType.I32) {
					// Assigning through the property sets the isset flag, so a value received here
					// is written back out again.
					BaseEventPoints = iprot.ReadI32();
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
			if (!isset_experience)
			  throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_eventPoints)
			  throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_currency)
			  throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_skins)
			  throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_skills)
			  throw new TProtocolException(TProtocolException.INVALID_DATA);
		}

		public void Write(TProtocol oprot) {
			TStruct struc = new TStruct("Rewards");
			oprot.WriteStructBegin(struc);
			TField field = new TField();
			field.Name = "experience";
			field.Type = TType.I32;
			field.ID = 1;
			oprot.WriteFieldBegin(field);
			oprot.WriteI32(Experience);
			oprot.WriteFieldEnd();
			field.Name = "eventPoints";
			field.Type = TType.I32;
			field.ID = 2;
			oprot.WriteFieldBegin(field);
			oprot.WriteI32(EventPoints);
			oprot.WriteFieldEnd();
			field.Name = "currency";
			field.Type = TType.Map;
			field.ID = 3;
			oprot.WriteFieldBegin(field);
			// The map header count must match the number of pairs written after it, so Currency
			// must not change during the loop.
			oprot.WriteMapBegin(new TMap(TType.String, TType.I32, Currency.Count));
			foreach (string _iter12104 in Currency.Keys)
			{
				oprot.WriteString(_iter12104);
				oprot.WriteI32(Currency[_iter12104]);
			}
			oprot.WriteMapEnd();
			oprot.WriteFieldEnd();
			field.Name = "skins";
			field.Type = TType.List;
			field.ID = 4;
			oprot.WriteFieldBegin(field);
			oprot.WriteListBegin(new TList(TType.String, Skins.Count));
			foreach (string _iter12105 in Skins)
			{
				oprot.WriteString(_iter12105);
			}
			oprot.WriteListEnd();
			oprot.WriteFieldEnd();
			field.Name = "skills";
			field.Type = TType.List;
			field.ID = 5;
			oprot.WriteFieldBegin(field);
			oprot.WriteListBegin(new TList(TType.String, Skills.Count));
			foreach (string _iter12106 in Skills)
			{
				oprot.WriteString(_iter12106);
			}
			oprot.WriteListEnd();
			oprot.WriteFieldEnd();
			// When the flag is unset the field is omitted entirely rather than written as zero.
			if (__isset.baseEventPoints) {
				field.Name = "baseEventPoints";
				field.Type = TType.I32;
				field.ID = 6;
				oprot.WriteFieldBegin(field);
				oprot.WriteI32(BaseEventPoints);
				oprot.WriteFieldEnd();
			}
			oprot.WriteFieldStop();
			oprot.WriteStructEnd();
		}

		#endregion

		#region Object Overrides

		public override string ToString() {
		  StringBuilder __sb = new StringBuilder("Rewards(");
		  __sb.Append("Experience: ");
		  __sb.Append(Experience);
		  __sb.Append(",EventPoints: ");
		  __sb.Append(EventPoints);
		  __sb.Append(",Currency: ");
		  __sb.Append(Currency);
		  __sb.Append(",Skins: ");
		  __sb.Append(Skins);
		  __sb.Append(",Skills: ");
		  __sb.Append(Skills);
		  __sb.Append(",BaseEventPoints: ");
		  __sb.Append(BaseEventPoints);
		  __sb.Append(")");
		  return __sb.ToString();
		}

		#endregion
	}
}
